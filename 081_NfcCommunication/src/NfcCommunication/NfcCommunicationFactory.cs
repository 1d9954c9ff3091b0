using CommLayerInterface;
using DatabaseHandler;
using Utility.Types;

namespace NfcCommunication
{
    /// <summary>
    /// Builds the NFC protocol handler on the reader library, for the communication manager.
    /// </summary>
    public static class NfcCommunicationFactory
    {
        public static ICommHandler CreateNfcCommHandler()
        {
            var adapter = new AddressSource();
            var memoryManager = new NfcMemoryBankManager(adapter);
            return new NfcCommHandler(MemoryBanksDatabaseHandler.Instance, adapter, new DiscoverService(memoryManager),
                memoryManager, true, new CancellationToken());
        }
    }
}
