namespace DeviceLayerInterface
{
    /// <summary>
    /// How far loading a device has got.
    /// </summary>
    public enum DeviceInitStatus
    {
        LoadingFeatures
    }
}
