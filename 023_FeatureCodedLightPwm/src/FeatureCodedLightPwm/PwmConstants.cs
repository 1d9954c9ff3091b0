namespace FeatureCodedLightPwm
{
    /// <summary>
    /// The dim levels that have a duty cycle and an offset table, by their percentage.
    /// </summary>
    internal enum PwmDutyCyclePercentage : byte
    {
        DutyCycle10Percent = 10,
        DutyCycle20Percent = 20,
        DutyCycle30Percent = 30,
        DutyCycle40Percent = 40,
        DutyCycle50Percent = 50,
        DutyCycle60Percent = 60,
        DutyCycle70Percent = 70,
        DutyCycle80Percent = 80,
        DutyCycle90Percent = 90,
        DutyCycle100Percent = 100
    }

    internal enum GeneralParams
    {
        Zero = 0
    }

    /// <summary>
    /// Number of offset sets per dim level: one per buffer of <see cref="CodedLightBuffers"/>.
    /// </summary>
    internal enum NumberOfPwmConfigurations
    {
        PwmConfigurations = 5
    }

    /// <summary>
    /// The names the offset range check puts in its message.
    /// </summary>
    internal enum Arguments
    {
        Pwm0,
        Pwm10
    }

    /// <summary>
    /// Columns of the duty cycle table the script fills; the data handler reads the rows by the
    /// same names.
    /// </summary>
    internal static class DataLabels
    {
        internal const string dutyCycle = "PwmDutyCyclePercentage";

        internal static string status
        {
            get { return Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues; }
        }
    }

    internal static class DataCritical
    {
        /// <summary>
        /// The highest duty cycle, in percent, that is written.
        /// </summary>
        internal const int dutyCycleReadLimit = 100;
    }
}
