/*
 * Moves the quick lamp start enabled flag between the view model, saved feature data and the
 * device script. Saved data uses a one-row DataTable whose table and column are both named
 * QuickLampStartEnabled. Device reads and writes are queued on the script through
 * ExecuteReadWriteFunction. When the script has filled its table, HandleFeatureDataReceived copies
 * the read value into TempModel, while writes send the value held in Model.
 */
using System;
using System.Data;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureQuickLampStart;
using NetworkLayout;
using Utility;
using String = System.String;

internal class QuickLampStartDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public QuickLampStartDataHandler(QuickLampStartViewModel viewModel) : base(viewModel, FeatureSet.QuickLampStart) { }

    /// <summary>
    /// These properties type Model and TempModel as this feature's data class, and the casts throw
    /// if the base holds another type.
    /// </summary>
    private QuickLampStartViewModelData ds => (QuickLampStartViewModelData) Model;
    private QuickLampStartViewModelData dt  => (QuickLampStartViewModelData) TempModel;

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Data lacking the enabled item is rejected with an error and null, not with a partly
        // loaded model.
        if (!data.ItemData.ContainsKey(FeatureSet.QuickLampStart.QuickLampStartEnabled))
        {
            string message = String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(message, null);

            return null;
        }

        // Works on a clone so Model itself is untouched, and when allowLoadingEnabled is false the
        // clone keeps Model's current enabled value.
        QuickLampStartViewModelData fromFile = (QuickLampStartViewModelData) Model.Clone();

        if (allowLoadingEnabled)
        {
            FeatureItemData item = data.ItemData[FeatureSet.QuickLampStart.QuickLampStartEnabled];
            // Only the first row is read, so the item's table must hold at least one row with a
            // bool value, as GetFeatureData writes it.
            fromFile.FeatureEnabled = (bool) item.FeatureData.Rows[0][FeatureSet.QuickLampStart.QuickLampStartEnabled];
        }

        fromFile.Validate();

        return fromFile;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!Model.IsValid)
        {
            string message = String.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(message, null);

            // An invalid model still returns the FeatureData object with no items, not null, after
            // reporting the error.
            return data;
        }

        // With allowSaving false, the returned data carries id and version but no items.
        if (allowSaving)
        {
            DataTable dt1 = new DataTable(FeatureSet.QuickLampStart.QuickLampStartEnabled);
            {
                // add fluo quick lamp start item
                FeatureItemData item = new FeatureItemData();
                item.ItemName = FeatureSet.QuickLampStart.QuickLampStartEnabled;
                dt1.Columns.Add(FeatureSet.QuickLampStart.QuickLampStartEnabled, typeof(bool));
                dt1.Rows.Add(Model.FeatureEnabled);
                item.FeatureData = dt1;
                data.ItemData.Add(item.ItemName, item);
            }
        }

        return data;
    }

    public override void ReadEnabled()
    {
        ExecuteReadWriteFunction(ReadQuickLampStartEnabled, FeatureSet.QuickLampStart.QuickLampStartEnabled);
    }

    public override void WriteEnabled()
    {
        ExecuteReadWriteFunction(WriteQuickLampStartEnabled, FeatureSet.QuickLampStart.QuickLampStartEnabled);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable table = Script.GetData(featureName);

        if (featureName == FeatureSet.QuickLampStart.QuickLampStartEnabled)
        {
            // Row 0 holds the latest read because QueueRead clears the table before queuing it.
            // The value lands in TempModel, not Model.
            dt.FeatureEnabled = table.Rows[0].Field<bool>(FeatureSet.QuickLampStart.QuickLampStartEnabled);
        }
    }

    private void ReadQuickLampStartEnabled()
    {
        ((QuickLampStartScriptBase)Script).QueueRead(ReadNode);
    }

    /// <summary>
    /// Writes send Model's value, so edits must already be in Model when WriteEnabled runs.
    /// </summary>
    private void WriteQuickLampStartEnabled()
    {
        ((QuickLampStartScriptBase)Script).QueueWrite(ds.FeatureEnabled, WriteNode);
    }
}
