/*
 * Reads and writes an on/off flag in memory bank cb(6) and a scaled value in bank cb(7). Each
 * Request method starts a bank read, and the matching Handle method receives the reply, decodes
 * its first byte and adds a row. Each Apply method encodes one byte and writes it between an
 * unlock and a lock of the same bank.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System.Collections.Generic;

class BankSixSevenDevice : EolScriptBase
{
    public BankSixSevenDevice(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)IndexCodes.cb(6), (ushort)IndexCodes.cb(7) };
    }

    protected override void RequestEnabled(NetworkNode node)
    {
        ReadMemoryBank((ushort)IndexCodes.cb(6),
            (byte)IndexCodes.cb(8),
            0x1,
            HandleEnabledReply,
            node);
    }

    protected override void RequestEolValue(NetworkNode node)
    {
        ReadMemoryBank((ushort)IndexCodes.cb(7),
            (byte)IndexCodes.cb(9),
            0x1,
            HandleEolValueReply,
            node);
    }

    protected override void ApplyEnabled(bool enabled, NetworkNode node)
    {
        byte[] data;
        byte word = (byte)(enabled ? 1 : 0);
        data = new byte[] { word };
        UnlockMemoryBank((ushort)IndexCodes.cb(6), node);
        WriteMemoryBank((ushort)IndexCodes.cb(6),
        (byte)IndexCodes.cb(8),
        data,
        node);
        LockMemoryBank((ushort)IndexCodes.cb(6), node);
    }

    protected override void ApplyEolValue(int value, NetworkNode node)
    {
        // Integer division drops the remainder, and the byte cast keeps only the low 8 bits. With
        // a factor of 10, a value of 125 is stored as 12 and reads back as 120.
        byte[] data = new byte[] { (byte)(value / MultiplyFactor) };
        UnlockMemoryBank((ushort)IndexCodes.cb(7), node);
        WriteMemoryBank((ushort)IndexCodes.cb(7),
            (byte)IndexCodes.cb(9),
            data,
            node);
        LockMemoryBank((ushort)IndexCodes.cb(7), node);
    }

    protected override void HandleEnabledReply(CommunicationMessage message)
    {
        // Only a byte equal to 1 counts as enabled. A byte of 0, 2 or any other value reads as
        // disabled.
        bool enabled = message.Data[0] == 1;
        AddEnabledRow(enabled);
    }

    protected override void HandleEolValueReply(CommunicationMessage message)
    {
        int eolValue = message.Data[0] * MultiplyFactor;
        AddEolValueRow(eolValue);
    }
}
