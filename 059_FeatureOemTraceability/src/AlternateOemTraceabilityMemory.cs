/*
 * Sets the memory bank number to 0x58 and otherwise keeps every behaviour of its device-UID base
 * class unchanged.
 */
using CommLayer;
using Utility;
using CommLayerInterface;
using NetworkLayout;

class AlternateOemTraceabilityMemory : UseDeviceUidMemory
{
    private const int ADD_INFO_LENGTH = 236;
    public AlternateOemTraceabilityMemory(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    protected override byte MemoryBank
    {
        get { return 0x58; }
    }
}
