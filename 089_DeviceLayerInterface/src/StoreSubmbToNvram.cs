namespace DeviceLayerInterface
{
    /// <summary>
    /// How a device stores its sub memory banks in non-volatile memory. Immediately needs no
    /// finalize step; a store through the command entry (ExplicitCommand) is the parameter store of
    /// a group dimming bank, and a store by the specific command is the NVRAM store command.
    /// </summary>
    public enum StoreSubmbToNvram
    {
        Immediately = 0,
        ExplicitCommand = 1,
        SaveGroupDimmingSubmb = ExplicitCommand,
        SpecificCommand = 2,
        GroupEqualization = SpecificCommand
    }
}
