/*
 * Base for dwell-time scripts. It owns two single-column bool tables, one for the active value and
 * one for the enabled value, and turns each read or write request into a queued action that a
 * subclass carries out against the device. Each read clears its table before queuing, so the reply
 * adds the only row. Enabled requests are queued under the Values feature name, while their data
 * sits in the Enabled table.
 */
using System.Data;

using CommLayer;
using CommLayerInterface;
using NetworkLayout;

using FeatureGenerics;
using FeatureGenerics.Scripts;
using Utility;
using Utility.Types;

abstract class DwellTimeScript : FeatureScript
{        
    protected DwellTimeScript(ICommunicationManager commManager) : base(commManager, null)
    {                        
        {
        // Each block scopes its own featureDataTable. The table and its column both take the
        // feature name, which the reply callbacks and the data handler use to index them.
        DataTable featureDataTable = new DataTable(FeatureSet.DwellTime.Active);            
        featureDataTable.Columns.Add(FeatureSet.DwellTime.Active, typeof(bool));
        base.FeatureData.Add(FeatureSet.DwellTime.Active, featureDataTable);
        }            
        {
        DataTable featureDataTable = new DataTable(FeatureSet.DwellTime.Enabled);            
        featureDataTable.Columns.Add(FeatureSet.DwellTime.Enabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.DwellTime.Enabled, featureDataTable);
        }            
    }                

internal void ReadEnabled(NetworkNode node)
{
    FeatureData[FeatureSet.DwellTime.Enabled].Clear();
    QueueAction(() => {ReadEnabledBank(node);}, FeatureSet.DwellTime.Values, ReadWriteStatus.Read, node);
}                


internal void WriteEnabled(byte[] data, NetworkNode node)
{
    QueueAction(() => {WriteEnabledBank(data, node);}, FeatureSet.DwellTime.Values, ReadWriteStatus.Write, node);
}                               

internal void ReadActive(NetworkNode node)
{
    FeatureData[FeatureSet.DwellTime.Active].Clear();
    QueueAction(() => {ReadActiveBank(node);}, FeatureSet.DwellTime.Active, ReadWriteStatus.Read, node);
}                


internal void WriteActive(byte[] data, NetworkNode node)
{
    QueueAction(() => {WriteActiveBank(data, node);}, FeatureSet.DwellTime.Active, ReadWriteStatus.Write, node);
}                               

protected abstract void ReadEnabledBank(NetworkNode node);
protected abstract void WriteEnabledBank(byte[] data, NetworkNode node);
protected abstract void ReadActiveBank(NetworkNode node);
protected abstract void WriteActiveBank(byte[] data, NetworkNode node);

}
