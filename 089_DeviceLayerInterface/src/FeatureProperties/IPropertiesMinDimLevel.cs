namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the MinDimLevel feature reads.
    /// </summary>
    public interface IPropertiesMinDimLevel
    {
        int? MinimumDimLevel { get; }
    }
}
