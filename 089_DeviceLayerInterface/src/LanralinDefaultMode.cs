namespace DeviceLayerInterface
{
    /// <summary>
    /// Which LANRALIN value a device starts from.
    /// </summary>
    public enum LanralinDefaultMode
    {
        Fixed,
        NtcPos3
    }
}
