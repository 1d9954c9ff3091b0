namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Emergency feature reads.
    /// </summary>
    public interface IPropertiesEmergency
    {
        bool? EmergencyAllowDimmingAvailable { get; }

        bool? EmergencyHasEnabled { get; }

        EmergencyLevelUnit? EmergencyLevelUnit { get; }

        int? EmergencyMax { get; }

        int? EmergencyMin { get; }
    }
}
