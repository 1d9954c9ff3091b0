/*
 * Base for the device-specific step dimming scripts. The constructor gives FeatureData one
 * single-column table for each parameter, keyed by its StepDimming name. The internal methods each
 * queue one of the four abstract device operations through QueueAction, tagged with a key, a read
 * or write status and the node. Subclasses supply those operations. Refreshes clear the cached
 * tables before queuing the read.
 */
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using static Utility.FeatureSet;
using Utility.Types;

// ReSharper disable once CheckNamespace
internal abstract class StepDimmingFeatureScript : FeatureScript
{
    protected StepDimmingFeatureScript(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // Add a data table (in FeatureData) for each supported parameter.
        var enabled = new DataTable(StepDimming.Enabled);
        // Each table holds one column named the same as the table, so the table key and the column
        // name are the same string.
        enabled.Columns.Add(StepDimming.Enabled, typeof(bool));
        FeatureData.Add(StepDimming.Enabled, enabled);

        var modeTable = new DataTable(StepDimming.Mode);
        modeTable.Columns.Add(StepDimming.Mode, typeof(byte));
        FeatureData.Add(StepDimming.Mode, modeTable);

        var biLevelDimmingTable = new DataTable(StepDimming.BiLevelActiveDimLevel);
        biLevelDimmingTable.Columns.Add(StepDimming.BiLevelActiveDimLevel, typeof(byte));
        FeatureData.Add(StepDimming.BiLevelActiveDimLevel, biLevelDimmingTable);

        var line1LevelDimmingTable = new DataTable(StepDimming.TriLevelLine1ActiveDimLevel);
        line1LevelDimmingTable.Columns.Add(StepDimming.TriLevelLine1ActiveDimLevel, typeof(byte));
        FeatureData.Add(StepDimming.TriLevelLine1ActiveDimLevel, line1LevelDimmingTable);

        var line2LevelDimmingTable = new DataTable(StepDimming.TriLevelLine2ActiveDimLevel);
        line2LevelDimmingTable.Columns.Add(StepDimming.TriLevelLine2ActiveDimLevel, typeof(byte));
        FeatureData.Add(StepDimming.TriLevelLine2ActiveDimLevel, line2LevelDimmingTable);
    }

    internal void RefreshEnabled(NetworkNode node)
    {
        // The cached table is cleared before the read is queued, so the cleared table stands for a
        // value that is pending from the device rather than a known one.
        FeatureData[StepDimming.Enabled].Clear();
        QueueAction(() => ReadEnabledState(node), StepDimming.Enabled, ReadWriteStatus.ReadRequested, node);
    }

    internal void SetEnabledState(bool enabled, NetworkNode node)
    {
        QueueAction(() => SetEnabled(enabled, node), StepDimming.Enabled, ReadWriteStatus.WriteRequested, node);
    }

    internal void RefreshDimming(NetworkNode node)
    {
        // All four value tables are cleared together because they share one queued read, tracked
        // under the single StepDimming.Values key rather than one key per parameter.
        FeatureData[StepDimming.BiLevelActiveDimLevel].Clear();
        FeatureData[StepDimming.Mode].Clear();
        FeatureData[StepDimming.TriLevelLine1ActiveDimLevel].Clear();
        FeatureData[StepDimming.TriLevelLine2ActiveDimLevel].Clear();

        QueueAction(() => ReadDimmingValues(node), StepDimming.Values, ReadWriteStatus.ReadRequested, node);
    }

    internal void WriteDimmingValues(Dictionary<string, byte> values, NetworkNode node)
    {
        // The lambda captures the dictionary reference, not a copy, so SendDimmingValues sees
        // whatever the dictionary holds when the queued action runs.
        QueueAction(() => SendDimmingValues(values, node), StepDimming.Values, ReadWriteStatus.WriteRequested, node);
    }

    protected abstract void ReadEnabledState(NetworkNode node);
    protected abstract void SetEnabled(bool enabled, NetworkNode node);
    protected abstract void ReadDimmingValues(NetworkNode node);
    protected abstract void SendDimmingValues(System.Collections.Generic.Dictionary<string, byte> values, NetworkNode node);
}
