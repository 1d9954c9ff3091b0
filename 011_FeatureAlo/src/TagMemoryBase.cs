using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

/// <summary>
/// ALO as the driver keeps it: one status block holding the level and the enable flag, read in one
/// go and written as a whole.
/// </summary>
class TagMemoryBase : AloScript
{
    public TagMemoryBase(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { (ushort)p.bn(5) };
    }

    protected override void ReadEnabledFromDevice(NetworkNode node)
    {
        ReadMemoryBank((ushort)p.bn(5), (byte)p.bn(4), (byte)p.bn(2), ProcessEnabledMessage, node);
    }

    protected override void ReadValueFromDevice(NetworkNode node)
    {
        ReadMemoryBank((ushort)p.bn(5), (byte)p.bn(4), (byte)p.bn(2), ProcessValueMessage, node);
    }

    protected override void ProcessEnabledMessage(CommunicationMessage message)
    {
        AddEnabledRow(Convert.ToBoolean(message.Data[p.bn(1)]));
    }

    protected override void ProcessValueMessage(CommunicationMessage message)
    {
        AddValueRow(message.Data[p.bn(0)]);
    }

    protected override void WriteConfigurationToDevice(bool enabled, int value, NetworkNode node)
    {
        WriteStatusMemory(enabled, value, node);
    }

    /// <summary>
    /// Writes the status block without unlocking the bank; <see cref="MemoryBankWriter"/> does it
    /// for drivers that keep the bank locked.
    /// </summary>
    protected virtual void WriteStatusMemory(bool enabled, int value, NetworkNode node)
    {
        var data = new byte[p.bn(2)];
        data[p.bn(1)] = Convert.ToByte(enabled);
        data[p.bn(0)] = (byte)value;

        WriteMemoryBank((ushort)p.bn(5), (byte)p.bn(4), data, node);
    }
}
