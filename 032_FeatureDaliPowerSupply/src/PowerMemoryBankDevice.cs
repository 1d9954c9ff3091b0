/*
 * Reads and writes an on/off setting for a networked power supply, kept as one byte in a memory
 * bank, through the base class's read, unlock, write and lock helpers. Reading sends replies to
 * HandleMessage, which turns the stored byte into an enabled row. Writing unlocks the bank, writes
 * the byte and locks it again.
 */
using CommLayer;
using CommLayerInterface;
using CommLayer.InterfaceProxy;
using NetworkLayout;
using System.Collections.Generic;


internal class PowerMemoryBankDevice : DaliPowerSupplyScriptBase
{
    private readonly CommunicationInterfaceProxy _commInterfaceProxy;

    public PowerMemoryBankDevice(ICommunicationManager commManager)
        : base(commManager)
    {
        _commInterfaceProxy = new CommunicationInterfaceProxy(commManager);
    }

    /// <summary>
    /// Reports the one memory bank this script touches, the same bank index used by every read and
    /// write below.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)ValueTable.at(4) };
    }

    protected override void DoReadEnabled(NetworkNode node)
    {
        base.ReadMemoryBank((ushort)ValueTable.at(4), (byte)ValueTable.at(3), (byte)ValueTable.at(0), answer => HandleMessage(answer), node);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        // The setting counts as enabled only when the byte equals the same table entry that
        // OnWriteEnabled writes for "enabled".
        byte value = message.Data[ValueTable.at(1)];
        AddEnabledRow(value == ValueTable.at(0));
    }

    protected override void OnWriteEnabled(bool enabled, NetworkNode node)
    {
        if (!enabled)
        {
            _commInterfaceProxy.EnablePowerSupply(node);
        }

        int value = enabled ? ValueTable.at(0) : ValueTable.at(1);

        // The write sits between unlock and lock, so the bank is open only for this one write.
        base.UnlockMemoryBank((ushort)ValueTable.at(4), node);

        byte[] data = new byte[ValueTable.at(0)];
        data[ValueTable.at(1)] = (byte)value;
        base.WriteMemoryBank((ushort)ValueTable.at(4), (byte)ValueTable.at(3), data, node);

        base.LockMemoryBank((ushort)ValueTable.at(4), node);
    }
}
