namespace FeatureSelfContainedEmergency
{
    /// <summary>
    /// Option keys the validator names; each value is the key of its entry in the option lists.
    /// </summary>
    public static partial class SelfContainedEmergencyViewModelDefaults
    {
        public enum Regions
        {
            Australia = 2
        }

        public enum SelfTestModes
        {
            Mode_2 = 2
        }

        public enum BatteryTypes
        {
            nimh = BatteryType.Nimh,
            nmc = BatteryType.Nmc,
            lfp = BatteryType.Lfp
        }
    }

    /// <summary>
    /// The stored battery type, the key of its entry in <see cref="SelfContainedEmergencyViewModelDefaults.BatteryTypeDefaults"/>.
    /// </summary>
    public enum BatteryType
    {
        Nimh = 1,
        Nmc = 2,
        Lfp = 3
    }

    /// <summary>
    /// Battery capacity key of a configuration outside the typical ones; every capacity list holds it.
    /// </summary>
    public enum ConfigurationStatus
    {
        Custom = 1
    }
}
