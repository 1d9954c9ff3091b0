namespace DeviceLayerInterface
{
    /// <summary>
    /// The device properties read outside the features; each feature reads its own through the
    /// interfaces in <see cref="FeatureProperties"/>.
    /// </summary>
    public interface IDeviceProperties
    {
        bool AccessLevelRequired { get; }

        bool SupportsWriteProtectionError { get; }

        bool? SupportsZentevikTraceability { get; }

        bool? AutoResetEnergyConsumedEnabled { get; }

        StoreSubmbToNvram? StoreSubmbToNvram { get; }
    }
}
