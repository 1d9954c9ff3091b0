/*
 * Reads and writes one 16-bit setting on a network node. ReadableMemoryBank reads it from a memory
 * bank, reverses the reply bytes and adds the decoded value as a row; it writes through a command
 * entry. LockingMemoryBankWriter keeps that read path but writes straight into the same bank,
 * between an unlock and a lock.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using Utility;
internal class ReadableMemoryBank : StartUpFadeTimeScript
{
    public ReadableMemoryBank(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)ConstantTable.bg(9) };
    }

    protected override void GetConfigurationInternal(NetworkNode node)
    {
        base.ReadMemoryBank((ushort)ConstantTable.bg(9), (byte)ConstantTable.bg(5), (byte)ConstantTable.bg(3), HandleMessage, node);
    }

    protected override void WriteValueToNode(int value, NetworkNode node)
    {
        byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
        // Reverses the host byte order, so on a little-endian machine the high byte comes first.
        Array.Reverse(bytes);
        byte[] data = new byte[ConstantTable.bg(10)];
        // Only the two value bytes are copied; the rest of the buffer stays zero.
        data[ConstantTable.bg(0)] = bytes[ConstantTable.bg(0)];
        data[ConstantTable.bg(6)] = bytes[ConstantTable.bg(6)];
        base.WriteCommandEntry((ushort)ConstantTable.bg(11), (byte)ConstantTable.bg(12), data, node, ConstantTable.bg(6) != 0);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        int value;
        var data = message.Data;
        // Reverses message.Data in place, so the message's own buffer is changed too.
        Array.Reverse(data);
        value = BitConverter.ToUInt16(data, ConstantTable.bg(0));
        AddRow(value);
    }
}
internal class LockingMemoryBankWriter : ReadableMemoryBank
{
    internal LockingMemoryBankWriter(ICommunicationManager commManager) : base(commManager) { }
    protected override void WriteValueToNode(int value, NetworkNode node)
    {
        // The bank is unlocked first, written, then locked again.
        base.UnlockMemoryBank((ushort)ConstantTable.bg(9), node);
        base.WriteMemoryBank((ushort)ConstantTable.bg(9), (byte)ConstantTable.bg(5), Conversion.ToBigEndianByteArray((ushort)value), node);
        base.LockMemoryBank((ushort)ConstantTable.bg(9), node);
    }
}
