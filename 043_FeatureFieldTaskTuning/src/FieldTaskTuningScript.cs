/*
 * Base for device scripts that read or write one integer over the network. It owns a one-column
 * int table in FeatureData and clears it before every queued read or write. Subclasses do the
 * actual transfer and handle messages, filling the table through AddTableRow.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

abstract class FieldTaskTuningScript : FeatureScript
{
    protected FieldTaskTuningScript(ICommunicationManager commManager) : base(commManager)
    {
        var dataTable = new DataTable(FeatureSet.FieldTaskTuning.FieldTaskTuningValue);
        dataTable.Columns.Add(FeatureSet.FieldTaskTuning.FieldTaskTuningValue, typeof(int));
        FeatureData.Add(FeatureSet.FieldTaskTuning.FieldTaskTuningValue, dataTable);
    }

    protected abstract void GetFieldTaskTuningValueViaNetwork(NetworkNode node); 

    internal void QueueNodeRead(NetworkNode node)
    {
        var data = FeatureData[FeatureSet.FieldTaskTuning.FieldTaskTuningValue];
        data.Clear();
        QueueAction(() => GetFieldTaskTuningValueViaNetwork(node), FeatureSet.FieldTaskTuning.FieldTaskTuningValue, ReadWriteStatus.DeviceInvalidData, node);
    }

    protected abstract void OnNodeWrite(int fieldTaskTuningValue, NetworkNode node); 

    internal void QueueNodeWrite(int fieldTaskTuningValue, NetworkNode node)
    {
        var data = FeatureData[FeatureSet.FieldTaskTuning.FieldTaskTuningValue];
        data.Clear();

        // Bounds are inclusive: 100 is accepted and 101 throws. The table has already been cleared
        // when this throws.
        if (fieldTaskTuningValue < 0 || fieldTaskTuningValue > 100)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, FeatureSet.FieldTaskTuning.FieldTaskTuningValue, "0 - 100"));
        }

        QueueAction(() => this.OnNodeWrite(fieldTaskTuningValue, node), FeatureSet.FieldTaskTuning.FieldTaskTuningValue, ReadWriteStatus.FeatureValueOutsideBoundaries, node);
    }

    protected abstract void HandleMessage(CommunicationMessage message); 

    /// <summary>
    /// Appends one row; the data handler reads only the first row of the data it receives.
    /// </summary>
    protected void AddTableRow(int fieldTaskTuningValue)
    {
        var rows = FeatureData[FeatureSet.FieldTaskTuning.FieldTaskTuningValue].Rows;
        rows.Add(fieldTaskTuningValue);
    }
}
