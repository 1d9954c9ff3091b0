namespace DeviceLayerInterface
{
    /// <summary>
    /// Device groups named in the settings database.
    /// </summary>
    public enum DeviceGroup
    {
        DLIncompatible
    }
}
