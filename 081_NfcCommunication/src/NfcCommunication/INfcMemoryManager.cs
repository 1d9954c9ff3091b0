using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace NfcCommunication
{
    internal interface INfcMemoryManager
    {
        event EventHandler<StatusEventArgs> ReadOwpCapabilitiesDone;

        void InitializeCommunication();

        void ReadOwpCapabilities(NetworkNode node, ReadWriteStatus status);

        int? ReadMemoryBankLayout();

        int? DeviceId { get; }

        CommunicationResult ReadMemoryBank(NetworkNode node, ushort memorybankId, byte addr, byte numberOfBytes);

        CommunicationResult WriteMemoryBank(NetworkNode node, ushort memorybankId, byte addr, byte[] data);

        CommunicationResult WriteDirtyBits();

        CommunicationResult SetMultiOneDirtyBits(NetworkNode node, List<ushort> memorybankIds);

        CommunicationResult UnsetMultiOneDirtyBits(NetworkNode node);

        bool ValidateMultiOneDirtyBytes(NetworkNode node, out List<ushort> invalidMemorybankIds);

        void SaveWritableMemoryBanks(List<ushort> writableMemoryBanks);

        CommunicationResult GetMemoryBankVersions(NetworkNode node, ushort memorybankId, out byte majorVersion, out byte minorVersion);
    }
}
