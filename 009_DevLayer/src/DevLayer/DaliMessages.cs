namespace DevLayer
{
    /// <summary>
    /// DALI command numbers the device layer sends itself.
    /// </summary>
    internal static class DaliMessages
    {
        internal static class Ox
        {
            /// <summary>The DALI RESET command.</summary>
            internal const int DeviceControlRoot = 0x20;
        }
    }

    /// <summary>
    /// The data container whose lock, command and checksum bytes store the memory banks to the
    /// driver's non-volatile memory: the generic command entry.
    /// </summary>
    internal enum DaliDataContainer : ushort
    {
        REGISTER = 0xC802
    }
}
