/*
 * Base for SR power supply scripts. It owns the Enabled DataTable in FeatureData and queues reads
 * and writes of the enabled state. Subclasses do the communication through the abstract methods
 * and report values with AddEnabledRow.
 */
using System.Data;
using System;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using Utility;
using Utility.Types;
using NetworkLayout;

internal abstract class SrPowerSupplyScript : FeatureGenerics.Scripts.FeatureScript
{
    
    protected abstract void ReadEnabledState(NetworkLayout.NetworkNode node);
    
    protected abstract void SendMessage(CommLayerInterface.CommunicationMessage message);
    
    protected abstract void WriteEnabledState(bool enabled, NetworkLayout.NetworkNode node);
    
    protected SrPowerSupplyScript(CommLayer.ICommunicationManager commManager) : 
            base(commManager, null)
    {
        // The table has a single bool column named after the item, matching the column the data
        // handler reads.
        System.Data.DataTable dataTable = new System.Data.DataTable(FeatureSet.SrPowerSupply.Enabled);
        dataTable.Columns.Add(FeatureSet.SrPowerSupply.Enabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.SrPowerSupply.Enabled, dataTable);
    }
    
    internal void QueueReadEnabled(NetworkLayout.NetworkNode node)
    {
        NetworkLayout.NetworkNode node_param_commMsg  = node;
        // The table is cleared before queueing, so a row left from an earlier operation cannot be
        // reported for this one.
        base.FeatureData[FeatureSet.SrPowerSupply.Enabled].Clear();
        base.QueueAction(new System.Action(() => ReadEnabledState(node_param_commMsg)), FeatureSet.SrPowerSupply.Enabled, ReadWriteStatus.Read, node);
    }
    
    internal void QueueWriteEnabled(bool enabled, NetworkLayout.NetworkNode node)
    {
        // Parameters are copied into locals, and the lambda captures those locals.
        bool enabled_param_commMsg  = enabled;
        NetworkLayout.NetworkNode node_param_commMsg  = node;
        System.Data.DataTable featureData2 = base.FeatureData[FeatureSet.SrPowerSupply.Enabled];
        featureData2.Clear();
        base.QueueAction(new System.Action(() => WriteEnabledState(enabled_param_commMsg, node_param_commMsg)), FeatureSet.SrPowerSupply.Enabled, ReadWriteStatus.Write, node);
    }
    
    /// <summary>
    /// Subclasses call this to append a row. Readers use only row 0, so the row must be added after
    /// the table is cleared.
    /// </summary>
    protected void AddEnabledRow(bool enabled)
    {
        System.Data.DataRowCollection dataRows = base.FeatureData[FeatureSet.SrPowerSupply.Enabled].Rows;
        dataRows.Add(new object[] {
                    enabled});
    }
}
