using System.Collections.Generic;
using System.Text;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

/// <summary>
/// Reads the ComBox identification from its information bank, laid out as the PowerBox's: ASCII
/// fields at fixed addresses, the software version last.
/// </summary>
internal class ComBoxReadOnlyScript : DeviceInfoScriptBase
{
    // Addresses and lengths are in Decimal
    private const ushort DEVICE_INFO_MB = 21504;
    private const byte CTC_ID_ADDRESS = 4;
    private const byte CTC_ID_LENGTH = 12;
    private const byte COMMERCIAL_DESIGNATION10_NC_ADDRESS = 16;
    private const byte COMMERCIAL_DESIGNATIONLLC_ADDRESS = 32;
    private const byte COMMERCIAL_DESIGNATION_LENGTH = 13;
    private const byte MODEM_HW_SW_VERSION_ADDRESS = 45;
    private const byte MODEM_HW_SW_VERSION_LENGTH = 12;
    private const byte SWVERSION_ADDRESS = 57;
    private const byte SWVERSION_LENGTH = 9;

    private string _ctcId;
    private string _10Nc;
    private string _llc;
    private string _modemHwSwVersion;

    internal ComBoxReadOnlyScript(ICommunicationManager commManager) : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { DEVICE_INFO_MB };
    }

    protected override void ReadFeatureInternal(NetworkNode node)
    {
        _ctcId = _10Nc = _llc = _modemHwSwVersion = string.Empty;
        ReadMemoryBank(DEVICE_INFO_MB, CTC_ID_ADDRESS, CTC_ID_LENGTH, OnDeviceInfoRead, node);
        ReadMemoryBank(DEVICE_INFO_MB, COMMERCIAL_DESIGNATION10_NC_ADDRESS, COMMERCIAL_DESIGNATION_LENGTH, OnDeviceInfoRead, node);
        ReadMemoryBank(DEVICE_INFO_MB, COMMERCIAL_DESIGNATIONLLC_ADDRESS, COMMERCIAL_DESIGNATION_LENGTH, OnDeviceInfoRead, node);
        ReadMemoryBank(DEVICE_INFO_MB, MODEM_HW_SW_VERSION_ADDRESS, MODEM_HW_SW_VERSION_LENGTH, OnDeviceInfoRead, node);
        ReadMemoryBank(DEVICE_INFO_MB, SWVERSION_ADDRESS, SWVERSION_LENGTH, OnDeviceInfoRead, node);
    }

    /// <summary>
    /// Sorts the replies by address; the software version reply, read last, adds the row.
    /// </summary>
    private void OnDeviceInfoRead(CommunicationMessage message)
    {
        var text = Encoding.ASCII.GetString(message.Data);
        switch (message.Addr)
        {
            case CTC_ID_ADDRESS:
                _ctcId = text;
                break;
            case COMMERCIAL_DESIGNATION10_NC_ADDRESS:
                _10Nc = text;
                break;
            case COMMERCIAL_DESIGNATIONLLC_ADDRESS:
                _llc = text;
                break;
            case MODEM_HW_SW_VERSION_ADDRESS:
                _modemHwSwVersion = text;
                break;
            case SWVERSION_ADDRESS:
                AddDeviceInfoRow(_ctcId, _10Nc, _llc, _modemHwSwVersion, text);
                break;
        }
    }
}
