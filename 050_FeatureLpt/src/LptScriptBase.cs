using System.Data;
using CommLayer;
using CommLayerInterface;
using Utility;
using NetworkLayout;
using Utility.Types;
using FeatureGenerics.Scripts;
using FeatureSet = Utility.FeatureSet;

/// <summary>
/// Base script for the Lpt feature
/// </summary>
internal abstract class LptScriptBase : FeatureScript
{
    /// <summary>
    /// Constructor for the Lpt Script
    /// </summary>
    /// <param name="commManager"></param>
    protected LptScriptBase(ICommunicationManager commManager)
        : base(commManager, null)
    {
        //FeatureData dictionary must contain a DataTable for every item supported by this feature. The DataTable must contain all Columns with Proper Names and Types
        DataTable valuesTable = new DataTable(FeatureSet.Lpt.Values);
        // Same column names and byte types as the file table in LptDataHandler, so rows can be
        // read the same way.
        valuesTable.Columns.Add(FeatureSet.Lpt.ExecutionState, typeof(byte));
        valuesTable.Columns.Add(FeatureSet.Lpt.TestId, typeof(byte));
        valuesTable.Columns.Add(FeatureSet.Lpt.TestResult, typeof(byte));

        // Every item this feature supports needs a table keyed by its item name.
        FeatureData.Add(FeatureSet.Lpt.Values, valuesTable);
    }

    /// <summary>
    /// Method to get values from Device
    /// </summary>
    internal void QueueReadRequest(NetworkNode node)
    {
        // Clears the earlier rows before the read is queued so stale values cannot be handed on.
        FeatureData[FeatureSet.Lpt.Values].Clear();
        QueueAction(() => LptScriptReadLptValues(node), FeatureSet.Lpt.Values, ReadWriteStatus.Request, node);
    }

    /// <summary>
    /// Method to set the values to the Device
    /// </summary>
    /// <param name="executionState"></param>
    /// <param name="testId"></param>
    /// <param name="node"></param>
    internal void QueueWriteRequest(byte executionState, byte testId, NetworkNode node)
    {
        // The values are captured when queued, so later model changes do not affect this write.
        QueueAction(() => ExecuteWriteNode(executionState, testId, node), FeatureSet.Lpt.Values, ReadWriteStatus.Write, node);
    }

    protected abstract void LptScriptReadLptValues(NetworkNode node);

    protected abstract void ExecuteWriteNode(byte executionState, byte testId, NetworkNode node);

    protected abstract void HandleMessage(CommunicationMessage message);
}
