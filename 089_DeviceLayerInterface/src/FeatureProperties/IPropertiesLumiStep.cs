namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the LumiStep feature reads.
    /// </summary>
    public interface IPropertiesLumiStep
    {
        int? MinimumDimLevel { get; }
    }
}
