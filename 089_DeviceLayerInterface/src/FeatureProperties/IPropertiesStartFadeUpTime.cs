namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the StartFadeUpTime feature reads.
    /// </summary>
    public interface IPropertiesStartFadeUpTime
    {
        int? MaximumAstValue { get; }

        int? MinimumAstValue { get; }
    }
}
