namespace DeviceLayerInterface
{
    /// <summary>
    /// Where the preferred memory map came from.
    /// </summary>
    public enum MbFileSource
    {
        Default,
        Device
    }
}
