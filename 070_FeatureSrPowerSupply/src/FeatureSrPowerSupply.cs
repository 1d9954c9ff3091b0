/*
 * Reads and writes power-supply settings on a network node by accessing one device memory bank.
 * PowerSupplyCommands handles a single enabled flag. Its read sends the reply to SendMessage,
 * which turns the first byte into a row through AddEnabledRow. Each write is wrapped between
 * UnlockMemoryBank and LockMemoryBank. SrPowerSupplyFeature adds four single-column boolean tables
 * to FeatureData and queues status reads and value writes. OnReadStatus adds one row to each table
 * per reply, so the tables must be created in the constructor first.
 */
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using Utility;

internal class PowerSupplyCommands : SrPowerSupplyScript
{
    /// <summary>
    /// Built from the same communication manager as the base class, and used only by
    /// WriteEnabledState.
    /// </summary>
    private readonly CommunicationInterfaceProxy _commInterfaceProxy;

    public PowerSupplyCommands(ICommunicationManager commManager) : base(commManager)
    {
        _commInterfaceProxy = new CommunicationInterfaceProxy(commManager);
    }

    /// <summary>
    /// Every read and write in both classes targets the bank from ColumnIndexProvider.cc(5), so it
    /// is the only bank listed.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { (ushort)ColumnIndexProvider.cc(5) };
    }

    protected override void ReadEnabledState(NetworkNode node)
    {
        // The reply goes to SendMessage, which reads only its first data byte.
        ReadMemoryBank((ushort)ColumnIndexProvider.cc(5), (byte)ColumnIndexProvider.cc(3), 1, SendMessage, node);
    }

    protected override void SendMessage(CommunicationMessage message)
    {
        // Only a byte equal to 1 counts as enabled, so 0 and 2 both add a false row.
        var value = message.Data[0];
        AddEnabledRow(value == 1);
    }

    protected override void WriteEnabledState(bool enabled, NetworkNode node)
    {
        if (!enabled)
        {
            _commInterfaceProxy.EnablePowerSupply(node);
        }

        // Encodes the flag as 1 or 0, matching the test in SendMessage.
        var value = enabled ? 1 : 0;

        // The bank is unlocked, the single byte is written, and then the bank is locked again, in
        // that order.
        UnlockMemoryBank((ushort)ColumnIndexProvider.cc(5), node);

        var memoryBank = (ushort)ColumnIndexProvider.cc(5);
        var memoryPage = (byte)ColumnIndexProvider.cc(3);
        var bytes = new byte[] { (byte)value };
        WriteMemoryBank(memoryBank, memoryPage, bytes, node);

        LockMemoryBank((ushort)ColumnIndexProvider.cc(5), node);
    }
}

internal class SrPowerSupplyFeature : PowerSupplyCommands
{
    public SrPowerSupplyFeature(ICommunicationManager commManager) : base(commManager)
    {
        // Each table gets one boolean column named after its own table key.
        FeatureData.Add(FeatureSet.SrPowerSupply.SrPsuCurrentSelect, new DataTable(FeatureSet.SrPowerSupply.SrPsuCurrentSelect));
        FeatureData[FeatureSet.SrPowerSupply.SrPsuCurrentSelect].Columns.Add(FeatureSet.SrPowerSupply.SrPsuCurrentSelect, typeof(bool));

        FeatureData.Add(FeatureSet.SrPowerSupply.SrPsuAutoDisable, new DataTable(FeatureSet.SrPowerSupply.SrPsuAutoDisable));
        FeatureData[FeatureSet.SrPowerSupply.SrPsuAutoDisable].Columns.Add(FeatureSet.SrPowerSupply.SrPsuAutoDisable, typeof(bool));

        FeatureData.Add(FeatureSet.SrPowerSupply.SrPsuHeartBeat, new DataTable(FeatureSet.SrPowerSupply.SrPsuHeartBeat));
        FeatureData[FeatureSet.SrPowerSupply.SrPsuHeartBeat].Columns.Add(FeatureSet.SrPowerSupply.SrPsuHeartBeat, typeof(bool));

        FeatureData.Add(FeatureSet.SrPowerSupply.SrPsuLastGasp, new DataTable(FeatureSet.SrPowerSupply.SrPsuLastGasp));
        FeatureData[FeatureSet.SrPowerSupply.SrPsuLastGasp].Columns.Add(FeatureSet.SrPowerSupply.SrPsuLastGasp, typeof(bool));
    }

    /// <summary>
    /// Clearing first means that, after the queued read completes, each table holds only the row
    /// OnReadStatus adds from that reply instead of rows from earlier reads.
    /// </summary>
    internal void ResetStatusTables(NetworkNode node)
    {
        FeatureData[FeatureSet.SrPowerSupply.SrPsuCurrentSelect].Clear();
        FeatureData[FeatureSet.SrPowerSupply.SrPsuAutoDisable].Clear();
        FeatureData[FeatureSet.SrPowerSupply.SrPsuHeartBeat].Clear();
        FeatureData[FeatureSet.SrPowerSupply.SrPsuLastGasp].Clear();

        QueueAction(() => ReadStatus(node), FeatureSet.SrPowerSupply.Values, (ReadWriteStatus)ColumnIndexProvider.cc(1), node);
    }

    internal void QueueValuesWrite(byte[] values, NetworkNode node)
    {
        // The lambda captures the array reference, so changes made to it before the queued action
        // runs are what get written.
        QueueAction(() => WriteValues(values, node), FeatureSet.SrPowerSupply.Values, (ReadWriteStatus)ColumnIndexProvider.cc(3), node);
    }

    private void ReadStatus(NetworkNode node)
    {
        var memoryBank = (ushort)ColumnIndexProvider.cc(5);
        // Uses the same page that WriteValues writes, so a status read reflects those values.
        var memoryPage = (byte)ColumnIndexProvider.cc(6);
        var memory = (byte)ColumnIndexProvider.cc(3);

        ReadMemoryBank(memoryBank, memoryPage, memory, OnReadStatus, node);
    }

    private void WriteValues(byte[] values, NetworkNode node)
    {
        // Same unlock, write, lock sequence as WriteEnabledState, but with the caller's whole byte
        // array.
        UnlockMemoryBank((ushort)ColumnIndexProvider.cc(5), node);

        var memoryBank = (ushort)ColumnIndexProvider.cc(5);
        var memoryPage = (byte)ColumnIndexProvider.cc(6);
        var bytes = values;
        WriteMemoryBank(memoryBank, memoryPage, bytes, node);

        LockMemoryBank((ushort)ColumnIndexProvider.cc(5), node);
    }

    private void OnReadStatus(CommunicationMessage message)
    {
        // Each flag is true only when its byte equals 1. The reply must be long enough to cover
        // the indices from ColumnIndexProvider.cc(1) and cc(4).
        var state = message.Data[0] == 1;
        var autoDisable = message.Data[1] == 1;
        var heartbeat = message.Data[ColumnIndexProvider.cc(1)] == 1;
        var lastGasp = message.Data[ColumnIndexProvider.cc(4)] == 1;

        FeatureData[FeatureSet.SrPowerSupply.SrPsuCurrentSelect].Rows.Add(state);
        FeatureData[FeatureSet.SrPowerSupply.SrPsuAutoDisable].Rows.Add(autoDisable);
        FeatureData[FeatureSet.SrPowerSupply.SrPsuHeartBeat].Rows.Add(heartbeat);
        FeatureData[FeatureSet.SrPowerSupply.SrPsuLastGasp].Rows.Add(lastGasp);
    }
}
