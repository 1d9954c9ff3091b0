namespace FeatureLcu2070
{
    using System.Collections.Generic;

    /// <summary>
    /// Default values of the group parameters.
    /// </summary>
    public static class Lcu2070ViewModelDefaults
    {
        /// <summary>
        /// Gets a dictionary of default values and their corresponding string representation.
        /// </summary>
        public static Dictionary<byte, string> GroupSettings
        {
            get
            {
                // A new dictionary is built on every get, so changes a caller makes do not carry
                // over to later reads. Each Min, Max and First call in the view model therefore
                // builds its own copy.
                Dictionary<byte, string> groupSettings = new Dictionary<byte, string>
                {
                    { 0x00, Strings.PBU_Red_Settings_Option_Ped_Clear_Control },
                    { 0x01, Strings.PBU_Red_Settings_Option_No_Ped_Recall },
                    { 0x02, Strings.PBU_Red_Settings_Option_Ped_Recall_In_Wlk },
                    { 0x03, Strings.PBU_Red_Settings_Option_Ped_Recall_In_Red },
                    { 0x04, Strings.PBU_Red_Settings_Option_Ped_Recall_In_Wlk_Red },
                    { 0x08, Strings.PBU_Red_Settings_Option_Non_Locking_Det_Mem },
                };

                return groupSettings;
            }
        }
    }
}
