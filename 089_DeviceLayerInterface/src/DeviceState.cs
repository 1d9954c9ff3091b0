namespace DeviceLayerInterface
{
    /// <summary>
    /// Marks a device the program cannot work with.
    /// </summary>
    public enum DeviceState
    {
        DeviceUnknown
    }
}
