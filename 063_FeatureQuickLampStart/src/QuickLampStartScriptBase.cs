/*
 * Base for quick lamp start scripts that owns the result table and queues device access while
 * subclasses supply the reads and writes. The constructor registers a one-column bool table in
 * FeatureData under QuickLampStartEnabled. QueueRead and QueueWrite empty that table and queue the
 * subclass method with a read or write status. Read callbacks then add the value through
 * AppendEnabledRow.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

internal abstract class QuickLampStartScriptBase : FeatureScript
{
    protected abstract void ReadEnabledState(NetworkNode node);

    protected abstract void WriteEnabledState(bool enabled, NetworkNode node);

    protected QuickLampStartScriptBase(ICommunicationManager commManager) : base(commManager)
    {
        DataTable dataTable = new(FeatureSet.QuickLampStart.QuickLampStartEnabled);
        {
            dataTable.Columns.Add(FeatureSet.QuickLampStart.QuickLampStartEnabled, typeof(bool));

            FeatureData.Add(FeatureSet.QuickLampStart.QuickLampStartEnabled, dataTable);
        }
    }

    internal void QueueRead(NetworkNode node)
    {
        DataTable dataTable = FeatureData[FeatureSet.QuickLampStart.QuickLampStartEnabled];

        // Clearing first keeps one row per read, so the handler's row 0 is the new value.
        dataTable.Clear();

        QueueAction(() => ReadEnabledState(node),
                    FeatureSet.QuickLampStart.QuickLampStartEnabled,
                    ReadWriteStatus.ReadRequested,
                    node);
    }

    internal void QueueWrite(bool enabled, NetworkNode node)
    {
        DataTable dataTable = FeatureData[FeatureSet.QuickLampStart.QuickLampStartEnabled];

        // Writes also empty the table but add no row of their own.
        dataTable.Clear();

        QueueAction(() => WriteEnabledState(enabled, node),
                    FeatureSet.QuickLampStart.QuickLampStartEnabled,
                    ReadWriteStatus.WriteRequested,
                    node);
    }

    protected void AppendEnabledRow(bool enabled)
    {
        FeatureData[FeatureSet.QuickLampStart.QuickLampStartEnabled].Rows.Add(enabled);
    }
}
