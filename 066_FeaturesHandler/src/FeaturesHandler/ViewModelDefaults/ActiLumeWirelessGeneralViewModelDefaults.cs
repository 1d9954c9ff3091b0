using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults
{
    /// <summary>
    /// This class holds the default and allowed values for the wireless 
    /// general view.
    /// </summary>
    public static class 
        ActiLumeWirelessGeneralViewModelDefaults
    {
        #region Properties

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the IrChannel property.
        /// </summary>
        public static Dictionary<int, string> 
            IrChannels =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(6649) },
                        { 1, StringResolver.GetString(6645) },
                        { 2, StringResolver.GetString(6655) },
                        { ResourceReader.GetInt(62), StringResolver.GetString(6653) },
                        { 3, StringResolver.GetString(6643) },
                        { ResourceReader.GetInt(52), StringResolver.GetString(6647) },
                        { ResourceReader.GetInt(32), StringResolver.GetString(6651) },
                    };

        /// <summary>
        /// Region accepts only 0 or 1.
        /// </summary>
        public static int MinRegion => 
            0x00;

        public static int MaxRegion => 
            0x01;

        public static int MinCalibratedSetpoint => 
            0x00;

        public static int MaxCalibratedSetpoint => 
            ResourceReader.GetInt(95);

        /// <summary>
        /// Unlike the other minimums, this lower bound comes from resources, and the upper bound
        /// reuses the shared level maximum entry.
        /// </summary>
        public static int MinSetpointCorrectionFactor =>
            ResourceReader.GetInt(71);

        public static int MaxSetpointCorrectionFactor =>
            ResourceReader.GetInt(86);

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the OccupancyModeOverrideProperty property.
        /// </summary>
        public static Dictionary<int, string> OccupancyModeOverrideValues =>
            new Dictionary<int, string>()
            {
                {
                    0, StringResolver.GetString(8189)

                },
                {
                    1, StringResolver.GetString(8076)
                },
                {
                    2, StringResolver.GetString(8162)
                }
            };

    #endregion
}
}
