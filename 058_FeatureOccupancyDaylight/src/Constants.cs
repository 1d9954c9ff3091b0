using CommLayerInterface;

/// <summary>
/// Where the sensor's settings lie: the timing and level block and the two one-byte settings
/// after it in the device configuration bank, the three flags in the system configuration
/// bank, each block after the bank's header (last address, checksum, lock byte).
/// </summary>
internal static class Constants
{
    internal static class MemoryBankAddress
    {
        internal const ushort DevConfig = 0x6430;
        internal const ushort SysConfig = 0x6431;
    }

    internal static class MemoryAddress
    {
        internal const byte HoldTime = 3;
        internal const byte OccupancyMode = 10;
        internal const byte EcoLevel = 11;
        internal const byte R6LedIndicator = 3;
    }

    internal enum Operation : byte
    {
        Read = (byte)ReadWriteStatus.Read,
        Write = (byte)ReadWriteStatus.Write
    }
}
