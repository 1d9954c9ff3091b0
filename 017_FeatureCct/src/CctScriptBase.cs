/*
 * Base for CCT device scripts, holding the value in a one-column int DataTable registered under
 * FeatureSet.Cct.Values. QueueReadNode and QueueWriteNode empty that table and queue the
 * subclass's OnReadNode or OnWriteNode for the node. Subclasses fill the table through
 * AddCctValueRow.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Data;
using Utility;

abstract class CctScriptBase : FeatureScript
{
    #region Constructors
    protected CctScriptBase(ICommunicationManager commManager) : base(commManager, null)
    {
        var cct_Values = new DataTable(FeatureSet.Cct.Values);
        {
            cct_Values.Columns.Add(FeatureSet.Cct.Values, typeof(int));
        }
        FeatureData.Add(FeatureSet.Cct.Values, cct_Values);
    }
    #endregion

    #region Script Methods

    internal void QueueReadNode(NetworkNode node)
    {
        // The table is emptied when the action is queued, not when it runs, so Rows[0] in the data
        // handler is the first row added afterwards.
        FeatureData[FeatureSet.Cct.Values].Clear();

        QueueAction
            (new Action(() => OnReadNode(node)), FeatureSet.Cct.Values, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteNode(int cctValue, NetworkNode node)
    {
        // Accepts 0 to 15 inclusive, the view model's default Min and Max. A value of 16 or -1
        // throws before anything is queued.
        if (cctValue > 15 || cctValue < 0)
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "cctValue", "1-15" ));

        FeatureData[FeatureSet.Cct.Values].Clear();

        QueueAction
            (new Action(() => OnWriteNode(cctValue, node)), FeatureSet.Cct.Values, ReadWriteStatus.Write, node);
    }

    protected void AddCctValueRow(int cctValue)
    {
        var featureValues = FeatureData[FeatureSet.Cct.Values].Rows;
        featureValues.Add(cctValue);
    }
    #endregion

    #region Abstract Methods
    protected abstract void OnReadNode(NetworkNode node);
    protected abstract void OnWriteNode(int value, NetworkNode node);
    protected abstract void ProcessMessage(CommunicationMessage message);
    #endregion
}
