/*
 * Reads the flag and value from banks cb(11) and cb(10) but writes both through command entries at
 * cb(14) instead of direct bank writes. Each Apply method sends a two-byte entry with no unlock or
 * lock step. The reply handlers decode the first byte of the reply and add a row.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System.Collections.Generic;

class BankTenDevice : EolScriptBase
{
    public BankTenDevice(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        // The value is read from bank cb(10), the flag from bank cb(11).
        return new List<ushort>() { (ushort)IndexCodes.cb(10), (ushort)IndexCodes.cb(11) };
    }

    protected override void RequestEnabled(NetworkNode node)
    {
        ReadMemoryBank((ushort)IndexCodes.cb(11),
            (byte)IndexCodes.cb(12),
            0x1,
            HandleEnabledReply,
            node);
    }

    protected override void RequestEolValue(NetworkNode node)
    {
        ReadMemoryBank((ushort)IndexCodes.cb(10),
            (byte)IndexCodes.cb(4),
            0x1,
            HandleEolValueReply,
            node);
    }

    protected override void ApplyEnabled(bool enabled, NetworkNode node)
    {
        byte[] data;
        byte word = (byte)(enabled ? 1 : 0);
        // The flag byte comes first, followed by the fixed code cb(13).
        data = new byte[]
        {
            word,
            (byte)IndexCodes.cb(13)
        };
        WriteCommandEntry((ushort)IndexCodes.cb(14),
            0x1,
            data,
            node,
            true);
    }

    protected override void ApplyEolValue(int value, NetworkNode node)
    {
        // The value is scaled down the same way the reply handler scales it up, so with a factor
        // of 10, 57 is sent as 5. The second byte is always 0.
        byte[] data = new byte[]
        {
            (byte)(value / MultiplyFactor),
            0
        };
        WriteCommandEntry((ushort)IndexCodes.cb(14),
            (byte)IndexCodes.cb(15),
            data,
            node,
            true);
    }

    protected override void HandleEnabledReply(CommunicationMessage message)
    {
        // Only the lowest bit is tested, so a byte of 3 reads as enabled and a byte of 2 as
        // disabled.
        bool enabled = (message.Data[0] & 1) == 1;
        AddEnabledRow(enabled);
    }

    protected override void HandleEolValueReply(CommunicationMessage message)
    {
        int eolValue = message.Data[0] * MultiplyFactor;
        AddEolValueRow(eolValue);
    }
}
