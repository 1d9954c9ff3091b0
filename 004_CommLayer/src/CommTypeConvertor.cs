/*
 * Translates connection kinds between the ProtocolType and CommType enums using two static switch
 * methods that mirror each other. Each method maps twelve named values one-to-one onto the other
 * enum, and every other input falls through to that enum's None. For the twelve, a round trip
 * returns the starting value: ProtocolType.KnxTp becomes CommType.KnxUsb, which maps back to
 * KnxTp.
 */
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Maps between the protocol-side and network-side connection types, e.g. Dali nodes are served
    /// by the DaliUsb layer and UART nodes by the SerialPort layer.
    /// </summary>
    internal static class CommTypeConvertor
    {
        /// <summary>
        /// A new enum member must be added to both switches to keep the pairing symmetric.
        /// </summary>
        internal static CommType toCommType(ProtocolType type)
        {
            switch (type)
            {
                // Several pairs differ in name, so the cases must be matched by meaning, not by
                // spelling.
                case ProtocolType.Dali:
                    return CommType.DaliUsb;
                case ProtocolType.Nfc:
                    return CommType.Nfc;
                case ProtocolType.DMX:
                    return CommType.DmxUsb;
                case ProtocolType.KnxTp:
                    return CommType.KnxUsb;
                case ProtocolType.FirmwareUpdate:
                    return CommType.FirmwareUpdate;
                case ProtocolType.XComm:
                    return CommType.XComm;
                case ProtocolType.Ethernet:
                    return CommType.Ethernet;
                case ProtocolType.UART:
                    return CommType.SerialPort;
                case ProtocolType.Bluetooth:
                    return CommType.Bluetooth;
                case ProtocolType.SPI:
                    return CommType.SPI;
                case ProtocolType.FIFO:
                    return CommType.FIFO;
                case ProtocolType.Log:
                    return CommType.Log;
                // Covers ProtocolType.None and any value not listed above, including members added
                // later. No exception is raised, so callers must check for CommType.None
                // themselves.
                default:
                    return CommType.None;
            }
        }

        internal static ProtocolType toProtocolType(CommType type)
        {
            // The inverse of toCommType for the listed types; anything else maps to
            // ProtocolType.None.
            switch (type)
            {
                case CommType.DaliUsb:
                    return ProtocolType.Dali;
                case CommType.Nfc:
                    return ProtocolType.Nfc;
                case CommType.DmxUsb:
                    return ProtocolType.DMX;
                case CommType.KnxUsb:
                    return ProtocolType.KnxTp;
                case CommType.FirmwareUpdate:
                    return ProtocolType.FirmwareUpdate;
                case CommType.XComm:
                    return ProtocolType.XComm;
                case CommType.Bluetooth:
                    return ProtocolType.Bluetooth;
                case CommType.Ethernet:
                    return ProtocolType.Ethernet;
                case CommType.SerialPort:
                    return ProtocolType.UART;
                case CommType.SPI:
                    return ProtocolType.SPI;
                case CommType.FIFO:
                    return ProtocolType.FIFO;
                case CommType.Log:
                    return ProtocolType.Log;
                // CommType.None and unlisted values, for example a CommType with no protocol
                // counterpart, end up here.
                default:
                    return ProtocolType.None;
            }
        }
    }
}
