using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Data;

/// <summary>
/// Shared queueing and table bookkeeping for the enabled flag; subclasses supply the actual device
/// exchange.
/// </summary>
internal abstract class DaliPowerSupplyScriptBase : FeatureScript
{
    #region Constructor

    protected DaliPowerSupplyScriptBase(ICommunicationManager commManager) : base(commManager)
    {
        // Registers the one-column Enabled table up front so reads and writes always find it under
        // that key.
        DataTable enableTable = new DataTable(Utility.FeatureSet.DaliPowerSupply.Enabled);

        enableTable.Columns.Add(Utility.FeatureSet.DaliPowerSupply.Enabled, typeof(bool));
        FeatureData.Add(Utility.FeatureSet.DaliPowerSupply.Enabled, enableTable);
    }
    #endregion

    #region Messages

    /// <summary>
    /// Handles a communication message
    /// </summary>
    protected abstract void HandleMessage(CommunicationMessage message);

    #endregion

    #region Data Exchange

    /// <summary>
    /// Reads the enabled on the device's FeatureData
    /// </summary>
    internal void QueueReadEnabled(NetworkNode node)
    {
        void DoAfter() => DoReadEnabled(node);

        // Clearing before queueing drops the previous value, so the next result is the only row at
        // index zero.
        FeatureData[Utility.FeatureSet.DaliPowerSupply.Enabled].Clear();
        QueueAction(DoAfter, Utility.FeatureSet.DaliPowerSupply.Enabled, CommLayerInterface.ReadWriteStatus.ReadState, node);
    }

    /// <summary>
    /// Reads the FeatureData to the device the enabled property
    /// </summary>
    protected abstract void DoReadEnabled(NetworkNode node);

    /// <summary>
    /// Writes the enabled to the device's FeatureData
    /// </summary>
    internal void QueueWriteEnabled(bool enabled, NetworkNode node)
    {
        void DoAfter() => OnWriteEnabled(enabled, node);

        // Cleared before a write as well, so no earlier read value stays in the table after the
        // write.
        FeatureData[Utility.FeatureSet.DaliPowerSupply.Enabled].Clear();
        QueueAction(DoAfter, Utility.FeatureSet.DaliPowerSupply.Enabled, CommLayerInterface.ReadWriteStatus.WriteState, node);
    }

    /// <summary>
    /// Writes the FeatureData to the device the enabled property
    /// </summary>
    protected abstract void OnWriteEnabled(bool enabled, NetworkNode node);

    /// <summary>
    /// Sets the enabled in the featured data
    /// </summary>
    protected void AddEnabledRow(bool enabled)
    {
        // Subclasses call this once per result; the handler only ever reads row zero.
        FeatureData[Utility.FeatureSet.DaliPowerSupply.Enabled].Rows.Add(enabled);
    }
    #endregion
}
