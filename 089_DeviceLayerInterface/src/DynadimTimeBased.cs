namespace DeviceLayerInterface
{
    /// <summary>
    /// Which time-based dimming a device offers.
    /// </summary>
    public enum DynadimTimeBased
    {
        None = 0,
        SwitchingPer24H = 1,
        TwoStagesPer24H = 2
    }
}
