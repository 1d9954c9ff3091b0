namespace FeatureInterfaceSelection
{
    /// <summary>
    /// The control input a driver uses, as the byte of its memory bank holds it: 0 is DALI (the only
    /// one with a dimming curve), 1 is 1-10 V, 3 AmpDim and 4 LineSwitch; -1 stands for a byte the
    /// script does not know.
    /// </summary>
    public enum InterfacesBrividex
    {
    }
}
