/*
 * Keeps all the RFU-bank traceability reads and writes of its base class and only changes the
 * MemoryBank value to 0x51.
 */
using CommLayer;
using Utility;
using CommLayerInterface;
using NetworkLayout;

class ExtendedOemTraceabilityMemory : OemTraceabilityMemory
{
    private const int ADD_INFO_LENGTH = 81;
    public ExtendedOemTraceabilityMemory(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    protected override byte MemoryBank
    {
        get { return 0x51; }
    }
}
