/*
 * Base for features that hold one luminaire string. The constructor registers a single
 * string-column DataTable under CalmeVio.Luminaire. The Queue methods clear it and queue a read or
 * write action for the node. Subclasses implement the device access and report results through
 * AddLuminaireRow.
 */
using FeatureGenerics.Scripts;
using CommLayer;
using CommLayerInterface;
using System;
using static Utility.FeatureSet;
using System.Data;
using Utility.Types;

internal abstract class LuminaireFeatureBase : FeatureScript
{
    protected LuminaireFeatureBase(CommLayer.ICommunicationManager commManager) : base(commManager, (CancellationToken)null)
    {
        DataTable table = new DataTable(CalmeVio.Luminaire);
        table.Columns.Add(CalmeVio.Luminaire, typeof(string));
        FeatureData.Add(CalmeVio.Luminaire, table);
    }
    internal void QueueLuminaireRead(NetworkLayout.NetworkNode node)
    {
        var table = FeatureData[CalmeVio.Luminaire];
        // Both read and write clear the table before queuing, so it holds only rows added after
        // the latest request.
        table.Clear();
        QueueAction((Action)(() => ReadLuminaire(node)), CalmeVio.Luminaire, ReadWriteStatus.Read, node);
    }

    internal void QueueLuminaireWrite(string luminaire, NetworkLayout.NetworkNode node)
    {
        FeatureData[CalmeVio.Luminaire].Clear();
        QueueAction((Action)(() => WriteLuminaire(luminaire, node)), CalmeVio.Luminaire, ReadWriteStatus.Write, node);
    }
    protected void AddLuminaireRow(string luminaire)
    {
        FeatureData[Utility.FeatureSet.CalmeVio.Luminaire].Rows.Add(luminaire);
    }
    #region HANDLE_COMMUNICATION_IN_SUBCLASSES
    protected abstract void ReadLuminaire(NetworkLayout.NetworkNode node);
    protected abstract void WriteLuminaire(string luminaire, NetworkLayout.NetworkNode node);
    protected abstract void HandleLuminaireResponse(CommLayerInterface.CommunicationMessage message);
    #endregion
}
