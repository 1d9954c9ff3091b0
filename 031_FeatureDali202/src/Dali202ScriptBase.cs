using System;
using System.Collections.Generic;
using System.Data;
using NetworkLayout;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using Utility;
using CommLayer;
using Utility.Types;

/// <summary>This class implements the common methods for read and write feature settings.</summary>
abstract class Dali202ScriptBase : FeatureScript
{
    /// <summary>Initializes a new instance of the Dali202ScriptBase class.</summary>
    /// <param name="commManager">The communication manager which will be used to access device.</param>
    protected Dali202ScriptBase(ICommunicationManager commManager)
    : base(commManager)
    {
        // One table per parameter, each named after its FeatureSet.Dali202 key with a single byte
        // column of the same name.
        var featuredataTable1 = new DataTable(FeatureSet.Dali202.EmergencyLevel);
        var featuredataTable2 = new DataTable(FeatureSet.Dali202.ProlongTime);

        var featuredataTable3 = new DataTable(FeatureSet.Dali202.FunctionTestInterval);
        var featuredataTable4 = new DataTable(FeatureSet.Dali202.TestExecutionTimeout);

        var featuredataTable5 = new DataTable(FeatureSet.Dali202.DurationTestInterval);
        var featuredataTable6 = new DataTable(FeatureSet.Dali202.LampEmergencyTime);

        var featuredataTable7 = new DataTable(FeatureSet.Dali202.LampTotalOperationTime);

        featuredataTable1.Columns.Add(FeatureSet.Dali202.EmergencyLevel, typeof(byte));
        // The keys here must match the ones the read callbacks use, or the lookups there throw
        // KeyNotFoundException.
        this.FeatureData.Add(FeatureSet.Dali202.EmergencyLevel, featuredataTable1);

        featuredataTable2.Columns.Add(FeatureSet.Dali202.ProlongTime, typeof(byte));
        this.FeatureData.Add(FeatureSet.Dali202.ProlongTime, featuredataTable2);

        featuredataTable3.Columns.Add(FeatureSet.Dali202.FunctionTestInterval, typeof(byte));
        this.FeatureData.Add(FeatureSet.Dali202.FunctionTestInterval, featuredataTable3);

        featuredataTable5.Columns.Add(FeatureSet.Dali202.DurationTestInterval, typeof(byte));
        this.FeatureData.Add(FeatureSet.Dali202.DurationTestInterval, featuredataTable5);

        featuredataTable4.Columns.Add(FeatureSet.Dali202.TestExecutionTimeout, typeof(byte));
        this.FeatureData.Add(FeatureSet.Dali202.TestExecutionTimeout, featuredataTable4);

        featuredataTable6.Columns.Add(FeatureSet.Dali202.LampEmergencyTime, typeof(byte));
        this.FeatureData.Add(FeatureSet.Dali202.LampEmergencyTime, featuredataTable6);

        featuredataTable7.Columns.Add(FeatureSet.Dali202.LampTotalOperationTime, typeof(byte));
        this.FeatureData.Add(FeatureSet.Dali202.LampTotalOperationTime, featuredataTable7);
    }

    /// <summary>Clears the read values and queues reading the settings from the device.</summary>
    /// <param name="node">The node.</param>
    internal void QueueReadActions(NetworkNode node)
    {
        // Clearing first keeps values from an earlier read from remaining next to the new rows.
        this.FeatureData[FeatureSet.Dali202.EmergencyLevel].Clear();
        this.FeatureData[FeatureSet.Dali202.ProlongTime].Clear();

        this.FeatureData[FeatureSet.Dali202.FunctionTestInterval].Clear();
        this.FeatureData[FeatureSet.Dali202.TestExecutionTimeout].Clear();

        this.FeatureData[FeatureSet.Dali202.LampEmergencyTime].Clear();
        this.FeatureData[FeatureSet.Dali202.DurationTestInterval].Clear();

        this.FeatureData[FeatureSet.Dali202.LampTotalOperationTime].Clear();

        // The first bank is read before the second, and the Values group ends with
        // ReadWriteStatus.End after these reads.
        this.QueueActions(
            new List<Action>
            {
                () => this.ReadFirstMemoryBank(node),
                () => this.ReadSecondMemoryBank(node),
            },
            FeatureSet.Dali202.Values,
            ReadWriteStatus.End,
            node);
    }

    /// <summary>Sets the settings.</summary>
    /// <param name="firstValues">The first register values.</param>
    /// <param name="secondValues">The second register values.</param>
    /// <param name="node">The node.</param>
    internal void QueueWriteActions(byte[] firstValues, byte[] secondValues, NetworkNode node)
    {
        // The write is queued as a single action with ReadWriteStatus.Start, so unlock, writes and
        // lock are not split across queue entries.
        this.QueueAction(
            () => this.WriteMemoryBanks(firstValues, secondValues, node),
            FeatureSet.Dali202.Values,
            ReadWriteStatus.Start,
            node);
    }

    /// <summary>Reads the first address data.</summary>
    /// <param name="node">The node.</param>
    protected abstract void ReadFirstMemoryBank(NetworkNode node);

    /// <summary>Reads the second address data.</summary>
    /// <param name="node">The node.</param>
    protected abstract void ReadSecondMemoryBank(NetworkNode node);

    /// <summary>Unlocks the feature memory bank, writes the settings and locks it again.</summary>
    /// <param name="firstData">The first data.</param>
    /// <param name="secondData">The second data.</param>
    /// <param name="node">The node.</param>
    protected abstract void WriteMemoryBanks(byte[] firstData, byte[] secondData, NetworkNode node);
}
