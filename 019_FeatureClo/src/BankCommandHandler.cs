/*
 * Reads and writes a node's scene-resetting enable flag through the HidScript base: the read
 * requests a memory bank value, HandleMessage turns the reply's first byte into a bool for
 * NotifyRead, and the write methods build small payloads for WriteCommandEntry.
 */
using System;
using System.Collections.Generic;
using NetworkLayout;
using CommLayerInterface;
using CommLayer;

internal class BankCommandHandler : HidScript
{
    public BankCommandHandler(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        // Reports no banks, as a fresh empty list on each call.
        return new List<ushort>();
    }

    protected override void ReadSceneResettingEnabledStatus(NetworkNode node)
    {
        base.ReadMemoryBank((ushort)IndexHelper.dh(4), (byte)IndexHelper.dh(5), 1, NotifyRead, node);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        byte data = message.Data[0];

        // 010 - Enabled, 000 - Disabled
        data &= 0x02;
        NotifyRead(data == 0x02);
    }

    protected override void WriteEnableEntry(bool enabled, NetworkNode node)
    {
        byte[] data = new byte[2];
        data[0] = 1;
        data[1] = Convert.ToByte(enabled);

        // Puts the flag first: enabled gives {1, 1}, disabled gives {0, 1}.
        Array.Reverse(data);

        base.WriteCommandEntry((ushort)IndexHelper.dh(6), (byte)IndexHelper.dh(0), data, node, true);
    }

    protected override void WriteResetEntry(bool reset, NetworkNode node)
    {
        byte[] data = new byte[1];
        data[0] = Convert.ToByte(reset);

        // No need to reverse byte array here since it is only a 1-byte value.

        base.WriteCommandEntry((ushort)IndexHelper.dh(6), (byte)IndexHelper.dh(7), data, node, true);
    }
}
