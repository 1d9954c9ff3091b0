/*
 * Keeps BankTenDevice's value read and reply decoding but reads the flag from bank cb(10) at
 * cb(16). Both command-entry writes are replaced with direct writes to bank cb(10), each wrapped
 * in an unlock and a lock of that bank.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

class ExtendedBankTenDevice : BankTenDevice
{
    public ExtendedBankTenDevice(ICommunicationManager commManager) : base(commManager) { }
    protected override void RequestEnabled(NetworkNode node)
    {
        ReadMemoryBank((ushort)IndexCodes.cb(10),
            (byte)IndexCodes.cb(16),
            0x1,
            HandleEnabledReply,
            node);
    }
    protected override void ApplyEnabled(bool enabled, NetworkNode node)
    {
        byte[] data;
        byte word = (byte)(enabled ? 1 : 0);
        data = new byte[] { word };
        UnlockMemoryBank((ushort)IndexCodes.cb(10), node);
        WriteMemoryBank((ushort)IndexCodes.cb(10),
        (byte)IndexCodes.cb(16),
        data,
        node);
        LockMemoryBank((ushort)IndexCodes.cb(10), node);
    }
    protected override void ApplyEolValue(int value, NetworkNode node)
    {
        // The value is written to offset cb(4), which is where the inherited RequestEolValue reads
        // it. A read after this write returns the value rounded down to a multiple of
        // MultiplyFactor.
        byte[] data = new byte[] { (byte)(value / MultiplyFactor) };
        UnlockMemoryBank((ushort)IndexCodes.cb(10), node);
        WriteMemoryBank((ushort)IndexCodes.cb(10),
            (byte)IndexCodes.cb(4),
            data,
            node);
        LockMemoryBank((ushort)IndexCodes.cb(10), node);
    }
}
