namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the SrBridgeLoadSpecification feature reads.
    /// </summary>
    public interface IPropertiesSrBridgeLoadSpecification
    {
        int? SrbMaxPowerLimit { get; }
    }
}
