namespace Utility
{
    /// <summary>
    /// Limits and defaults of the module temperature protection of outdoor luminaires, taken from
    /// the indoor one's temperature window (50 to 150, values at least 5 apart) and dim range (1 to
    /// 100 percent), and the offset device unit codes carry.
    /// </summary>
    public static class DefaultValues
    {
        public const int TemperatureStart = 50;
        public const int TemperatureStop = 150;
        public const int TemperatureExtendedStop = TemperatureStop;
        public const int TemperatureExtendedStartDimDefault = TemperatureStart;
        public const int TemperatureExtendedStopDimDefault = TemperatureStop;
        public const int ConsecutiveTimeMinValue = 5;
        public const int MinTimeDifferenceTemperature = ConsecutiveTimeMinValue;
        public const int RdimLevelMin_1 = 1;
        public const int RdimLevelMax = 100;
        public const int RDIM_START = RdimLevelMin_1;
        public const int RDIM_END = RdimLevelMax;

        /// <summary>
        /// Unit codes are sent as they are.
        /// </summary>
        public static int GetCommunicationEnumOffset()
        {
            return 0;
        }
    }
}
