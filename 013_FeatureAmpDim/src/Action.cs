/// <summary>
/// The memory banks of the driver's ambient dimming: its settings and its command entries. The
/// driver's numbers for them are not in the tree; these only keep the two apart.
/// </summary>
internal static class Action
{
    internal enum Enum : ushort
    {
        AmpDimming = 1,
        AmpDimCompFunc = 2
    }
}
