namespace DeviceLayerInterface
{
    /// <summary>
    /// How LANRALIN is switched on.
    /// </summary>
    public enum LanralinEnablingMode
    {
        LanralinAlwaysOn = 0,
        LanralinOn = LanralinAlwaysOn,
        LanralinEnableByNtc = 1,
        LanralinEnableByReference = 2,
        LanralinOff = 3,
        LedOnOnly = 4
    }
}
