namespace DeviceLayerInterface
{
    /// <summary>
    /// Which time-based dimming a device offers. The dimmer features name the same kinds
    /// otherwise: Off offers none; TimeBased, Sunset and Sequential keep the choice between a
    /// schedule at fixed times of day and one relative to midnight in the device; Sunrise allows
    /// only a schedule at fixed times.
    /// </summary>
    public enum DynadimTimeBased
    {
        None = 0,
        Off = None,
        SwitchingPer24H = 1,
        TimeBased = SwitchingPer24H,
        Sunset = SwitchingPer24H,
        Sequential = SwitchingPer24H,
        Relative = SwitchingPer24H,
        TwoStagesPer24H = 2,
        Sunrise = 3
    }
}
