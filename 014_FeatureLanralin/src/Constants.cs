/// <summary>
/// Where PwmController finds the driver's settings: the enable flag and the current in the same
/// bank and places as LanralinEnableFeature, and the six-byte PWM control block in a bank of its
/// own. Each read names a start address (the "BlockNbr") and a length (the "Addr").
/// </summary>
internal static class Constants
{
    internal const ushort SourceIdentConfigBlock0 = 52999;
    internal const ushort SourceIdentConfigBlock1 = 53000;

    internal const byte ReadIdentConfigBlock0BlockNbr = 5;
    internal const byte ReadIdentConfigBlock0Addr = 1;

    internal const byte ReadVersionIdentificationBlockNbr = 6;
    internal const byte ReadVersionIdentificationAddr = 2;

    internal const byte ReadIdentConfigBlock1BlockNbr = 4;
    internal const byte ReadIdentConfigBlock1Addr = 6;

    /// <summary>
    /// The current word of a driver whose current is not set here (all bits set).
    /// </summary>
    internal const ushort LanralinEnableMsgDir = 0xFFFF;
}
