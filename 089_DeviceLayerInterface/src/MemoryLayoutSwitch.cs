namespace DeviceLayerInterface
{
    /// <summary>
    /// Which memory map is active: the preferred (standard) one or the custom (alternative) one.
    /// </summary>
    public enum MemoryLayoutSwitch
    {
        Preferred,
        Standard = Preferred,
        Custom,
        Alternative = Custom
    }
}
