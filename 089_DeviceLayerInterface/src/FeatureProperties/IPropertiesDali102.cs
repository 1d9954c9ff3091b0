namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Dali102 feature reads.
    /// </summary>
    public interface IPropertiesDali102
    {
        int? MinimumDimLevel { get; }
    }
}
