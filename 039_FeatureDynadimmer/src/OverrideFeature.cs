/*
 * Reads and writes one boolean override setting on a network node, and keeps the value read as a
 * row in a one-column data table. Each read or write clears that table and then queues the device
 * action. When a read completes, the response is parsed and added as a row, while a write leaves
 * the table empty.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using FeatureSet = Utility.FeatureSet;

internal class OverrideFeature : DynadimmerScheduleFeature
{
    internal OverrideFeature(ICommunicationManager commManager) : base(commManager)
    {
        //Create Override Data Table
        DataTable overrideData = new DataTable(FeatureSet.Dynadim.Override);
        overrideData.Columns.Add(FeatureSet.Dynadim.Override, typeof(bool));
        FeatureData.Add(FeatureSet.DynadimLed.Override, overrideData);
    }



    internal void ReadOverride(NetworkNode node)
    {
        FeatureData[FeatureSet.Dynadim.Override].Clear();
        // The memory read runs later through the queue, so the table stays empty until
        // OnReadCompleted adds the row.
        QueueAction(() => ReadOverrideMemory(node), FeatureSet.Dynadim.Override, (ReadWriteStatus)2, node);
    }
    internal virtual void WriteOverride(bool overrideEnabled, NetworkNode node)
    {
        FeatureData[FeatureSet.Dynadim.Override].Clear();
        QueueAction(() => WriteOverrideCommand(overrideEnabled, node), FeatureSet.Dynadim.Override, (ReadWriteStatus)3, node);
    }


    protected virtual void ReadOverrideMemory(NetworkNode node)
    {
        ReadMemoryBank((ushort)23525, (byte)30, (byte)0,
            message => OnReadCompleted(message), node);
    }
    protected virtual void WriteOverrideCommand(bool overrideEnabled, NetworkNode node)
    {
        // The payload is one byte: 1 when enabled, 0 when disabled.
        WriteCommandEntry((ushort)23526, (byte)105, new[]
        {
    (byte)(overrideEnabled ? 1 : 0)
  }, node, false);
    }

    /// <summary>
    /// Only a value of exactly 1 in byte 1 of the response counts as enabled, so a value of 2 gives
    /// false.
    /// </summary>
    protected virtual void OnReadCompleted(CommunicationMessage message)
    {
        //Set Override Enabled
        bool overrideEnabled = message.Data[1] == 1;
        AddOverrideRow(overrideEnabled);
    }

    protected void AddOverrideRow(bool overrideEnabled)
    {
        //Add Override row
        FeatureData[FeatureSet.Dynadim.Override].Rows.Add(overrideEnabled);
    }



}
