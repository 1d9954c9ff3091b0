namespace FeatureMtpIndoor
{
    /// <summary>
    /// The temperature window the schedule is kept in, and the sensor circuit of a user-defined NTC.
    /// </summary>
    internal static class FeatureConstants
    {
        internal const int MIN_TEMPERATURE_CELSIUS = MTPIndoorViewModelData.MIN_TEMP;
        internal const int MAX_TEMPERATURE_CELSIUS = MTPIndoorViewModelData.MAX_TEMP;
        internal const int SERIES_RESISTANCE = 0;
        /// <summary>
        /// A user-defined NTC stays editable.
        /// </summary>
        internal const bool NTC_VCC_TYPE = false;
    }
}
