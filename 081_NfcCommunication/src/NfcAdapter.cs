using DeviceLayerInterface.Hardware;
using NfcCommunication;
using NfcCommunication.NfcInterop;

/// <summary>
/// The NFC reader as the protocol handler sees it: the selected reader, its RF field and the tag
/// in that field, read and written in 4-byte blocks.
/// </summary>
internal interface NfcAdapter
{
    void ConnectToReader(NfcReader reader);

    NfcResult Connect();

    bool Disconnect();

    bool IsReaderPresent();

    bool IsApplicationRunning();

    bool IsOpenApplication();

    string GetApplicationName();

    string GetVersion();

    byte? GetHardwareVersion();

    string GetChipId();

    bool InitializeRf();

    NfcResult EnableRf();

    string StartNfcOperations();

    void ToggleMultioneFieldUsage(int odmId);

    ResultValue ReadBlock(int block, out byte[] nfcData);

    ResultValue WriteBlock(int block, byte[] value);
}
