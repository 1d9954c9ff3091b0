namespace DeviceLayerInterface.Hardware
{
    /// <summary>
    /// An NFC reader attached to the computer.
    /// </summary>
    public class NfcReader
    {
        public enum ReaderType
        {
            CR95HF,
            ZENTEVIK_LCN9600
        }

        public NfcReader(string uniqueId, string readerName, ReaderType type)
        {
            UniqueId = uniqueId;
            ReaderName = readerName;
            Type = type;
        }

        public string UniqueId { get; }

        public string ReaderName { get; }

        public ReaderType Type { get; }
    }
}
