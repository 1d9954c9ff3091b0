/*
 * Holds the two single-row result tables and turns read and write requests into queued actions,
 * while subclasses supply the actual device access. Both queued actions report under the shared
 * Values name, which is the name the data handler waits for before reading the tables.
 */
using System.Data;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

internal abstract class LoadSpecificationScriptBase : FeatureScript
{
    protected abstract void ReadLoadSpecification(NetworkNode node);

    protected abstract void WriteLoadSpecification(byte[] data, NetworkNode node);

    protected LoadSpecificationScriptBase(CommLayer.ICommunicationManager commManager) : base(commManager, null)
    {
        DataTable powerLimitTable = new DataTable(FeatureSet.SrBridgeLoadSpecification.PowerLimit);
        // Column types int and byte must match the Field<int> and Field<byte> reads in the data
        // handler.
        powerLimitTable.Columns.Add(FeatureSet.SrBridgeLoadSpecification.PowerLimit, typeof(int));
        this.FeatureData.Add(FeatureSet.SrBridgeLoadSpecification.PowerLimit, powerLimitTable);

        DataTable minLampDetectionTable = new DataTable(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel);
        minLampDetectionTable.Columns.Add(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel, typeof(byte));
        this.FeatureData.Add(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel, minLampDetectionTable);
    }

    internal void QueueRead(NetworkNode node)
    {
        // Cleared before queuing so the next read's row lands at index 0, where the handler reads
        // it; stale rows would otherwise stay first.
        this.FeatureData[FeatureSet.SrBridgeLoadSpecification.PowerLimit].Clear();
        this.FeatureData[FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel].Clear();
        this.QueueAction(() => ReadLoadSpecification(node), FeatureSet.SrBridgeLoadSpecification.Values, ReadWriteStatus.Reading, node);
    }

    internal void QueueWrite(byte[] data, NetworkNode node)
    {
        this.QueueAction(() => WriteLoadSpecification(data, node), FeatureSet.SrBridgeLoadSpecification.Values, ReadWriteStatus.Writing, node);
    }
}
