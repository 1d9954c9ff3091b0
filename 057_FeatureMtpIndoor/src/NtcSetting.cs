using System.Collections.Generic;

namespace FeatureMtpIndoor
{
    /// <summary>
    /// The NTC setting the device holds: one of the sensors, the LED light engines, or none.
    /// </summary>
    public enum NtcSetting
    {
        None,
        Custom,
        Ntc1,
        Ntc2,
        Ntc3,
        LedLightEnignes,
        AutoMax,
        Unknown
    }
}

internal partial class NtcSettingFeature
{
    /// <summary>
    /// The setting each bit of the device's setting byte stands for, lowest bit first.
    /// </summary>
    private static readonly List<FeatureMtpIndoor.NtcSetting> _settingLookUp = new List<FeatureMtpIndoor.NtcSetting>
    {
        FeatureMtpIndoor.NtcSetting.Custom,
        FeatureMtpIndoor.NtcSetting.Ntc1,
        FeatureMtpIndoor.NtcSetting.Ntc2,
        FeatureMtpIndoor.NtcSetting.Ntc3,
        FeatureMtpIndoor.NtcSetting.LedLightEnignes,
        FeatureMtpIndoor.NtcSetting.AutoMax,
        FeatureMtpIndoor.NtcSetting.Unknown,
        FeatureMtpIndoor.NtcSetting.Unknown
    };
}
