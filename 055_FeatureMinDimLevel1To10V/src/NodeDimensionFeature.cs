/*
 * Abstract base for a feature script that keeps two one-column tables in FeatureData: int minimum
 * dim levels and bool enabled flags. Callers queue a read for a node, which first clears the level
 * table. Subclasses implement the read and record results through AddMinDimLevelRow and
 * AddEnabledRow.
 */
using System.Data;

using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using static Utility.FeatureSet;
using Utility.Types;

internal abstract class NodeDimensionFeature : FeatureScript
{
    #region Constructors and Finalizer

    protected NodeDimensionFeature(ICommunicationManager commManager)
        : base(commManager, null)
    {
        var minDimMinMax = new DataTable(MinDimLevelOneToTenVolt.MinDimLevel);

        minDimMinMax.Columns.Add(MinDimLevelOneToTenVolt.MinDimLevel, typeof(int));

        FeatureData.Add(MinDimLevelOneToTenVolt.MinDimLevel, minDimMinMax);

        var enabled = new DataTable(MinDimLevelOneToTenVolt.Enabled);

        enabled.Columns.Add(MinDimLevelOneToTenVolt.Enabled, typeof(bool));

        FeatureData.Add(MinDimLevelOneToTenVolt.Enabled, enabled);
    }

    #endregion

    #region Class Methods
    internal void QueueNodeProcessing(NetworkNode node)
    {
        // Clearing first leaves only this node's read in the level table. The enabled table is
        // never cleared here, so its rows build up across calls.
        FeatureData[MinDimLevelOneToTenVolt.MinDimLevel].Clear();
        QueueAction(
            () => ReadMinDimLevelSettingForNode(node),
            MinDimLevelOneToTenVolt.MinDimLevel,
            ReadWriteStatus.READ,
            node);
    }

    internal abstract void UpdateNodeAtLevel(int minDimLevel, NetworkNode node);

    /// <summary>
    /// Runs when the queued action executes, not at queue time.
    /// </summary>
    protected abstract void ReadMinDimLevelSettingForNode(NetworkNode node);

    protected abstract void ProcessNodeAtLevel(int minDimLevel, NetworkNode node);

    protected void AddEnabledRow(bool enabled)
    {
        FeatureData[MinDimLevelOneToTenVolt.Enabled].Rows.Add(enabled);
    }

    protected void AddMinDimLevelRow(int minDimLevel)
    {
        FeatureData[MinDimLevelOneToTenVolt.MinDimLevel].Rows.Add(minDimLevel);
    }
    #endregion
}
