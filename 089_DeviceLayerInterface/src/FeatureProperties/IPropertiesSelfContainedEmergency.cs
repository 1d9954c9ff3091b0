namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the SelfContainedEmergency feature reads.
    /// </summary>
    public interface IPropertiesSelfContainedEmergency
    {
        int? SelfContainedEmergencyBatteryType { get; }

        bool? SelfContainedEmergencyBatteryTypeConfigurable { get; }
    }
}
