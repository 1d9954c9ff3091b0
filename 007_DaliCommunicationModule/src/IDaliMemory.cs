/*
 * Declares reading and writing device memory banks by short address and start address, plus a
 * device reset.
 */
using DaliCommunicationModule;

internal interface IDaliMemory
{
    CommunicationData ReadMemoryBank(byte shortAddress, ushort memoryBank, byte address, byte nrOfBytes);

    CommunicationData WriteMemoryBank(byte shortAddress, ushort memoryBank, byte address, byte[] data);

    void ResetDevice();
}
