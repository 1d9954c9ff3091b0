/// <summary>
/// Places of the FCC test-mode values in their memory bank; the checksum that FccMemoryBankProtocol
/// writes covers the five values and is kept in the byte after the last of them.
/// </summary>
internal static class FccDisplayContext
{
    internal const byte ADDR_WRITE_FCC_ID = 0x02;
    internal const byte ADDR_WRITE_LIGHT_SENSOR_TYPE = 0x05;
    internal const byte ADDR_WRITE_ZIGBEE_CHANNEL = 0x09;
    internal const byte ADDR_WRITE_ZIGBEE_TX_POWER = 0x0A;
    internal const byte ADDR_WRITE_LIGHT_LEVEL = 0x0B;
    internal const byte ADDR_WRITE_CRC = 0x0C;
}
