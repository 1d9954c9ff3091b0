namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the LineSwitch feature reads.
    /// </summary>
    public interface IPropertiesLineSwitch
    {
        bool? LineSwitchHasEnabled { get; }

        bool? LineSwitchHasLevelTwo { get; }

        int? LineSwitchNote1HighVoltageMaxValue { get; }

        bool? LineSwitchShowFadeOptions { get; }

        bool? LineSwitchShowNote2 { get; }
    }
}
