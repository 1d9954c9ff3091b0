namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Dynadimmer feature reads.
    /// </summary>
    public interface IPropertiesDynadimmer
    {
        bool? ClipToMinDimLevel { get; }

        int? DynadimMaxNumberOfScenes { get; }

        int? MinimumDimLevel { get; }

        bool? ShowOverride { get; }

        DynadimTimeBased? ShowTimeBased { get; }
    }
}
