/*
 * Moves the ALO feature's state between its view model, saved feature data and the device.
 * GetFeatureData and SetFeatureData convert between the model and a FeatureData holding two
 * single-row tables, one for the integer value and one for the enabled flag. Device reads and
 * writes go through ExecuteReadWriteFunction to the AloScript using ReadNode or WriteNode.
 * HandleFeatureDataReceived then copies what the script reports into the temporary model, not the
 * live one.
 */
using System.Data;
using FeatureAlo;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;

internal class AloDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public AloDataHandler(AloViewModel model) : base(model, FeatureSet.Alo)
    {
    }

    /// <summary>
    /// Model and TempModel come from the base class; these casts assume both hold AloViewModelData
    /// and throw InvalidCastException otherwise.
    /// </summary>
    private AloViewModelData AloModel => (AloViewModelData)Model;

    private AloViewModelData TempAloModel => (AloViewModelData)TempModel;

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        //Object for all the feature data
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        //If data is invalid then error is invoked and empty feature data is returned to be saved
        if (!Model.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);

            return data;
        }

        //Store for feature value
        DataTable valueTable = new DataTable(FeatureSet.Alo.Value);
        valueTable.Columns.Add(FeatureSet.Alo.Value, typeof(int));
        // Each table gets exactly one row; SetFeatureData and HandleFeatureDataReceived read only
        // row 0.
        valueTable.Rows.Add(AloModel.AloValue.Value);

        FeatureItemData valueItem = new FeatureItemData {ItemName = FeatureSet.Alo.Value, FeatureData = valueTable};
        data.ItemData.Add(valueItem.ItemName, valueItem);

        //Store for feature enabled value
        DataTable enabledTable = new DataTable(FeatureSet.Alo.Enabled);
        enabledTable.Columns.Add(FeatureSet.Alo.Enabled, typeof(bool));
        enabledTable.Rows.Add(Model.FeatureEnabled);

        FeatureItemData enabledItem = new FeatureItemData
        {
            ItemName = FeatureSet.Alo.Enabled,
            FeatureData = enabledTable
        };
        data.ItemData.Add(enabledItem.ItemName, enabledItem);

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Both items must be present; a record missing either, such as the empty one
        // GetFeatureData returns for an invalid model, is rejected with an error and null.
        if (!data.ItemData.ContainsKey(FeatureSet.Alo.Enabled) || !data.ItemData.ContainsKey(FeatureSet.Alo.Value))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return null;
        }
        
        // Values are applied to a clone, so the live Model is left untouched and the caller
        // decides whether to adopt the returned model.
        AloViewModelData localFeatureData = (AloViewModelData)Model.Clone();

        //Feature enabled
        FeatureItemData enabledItem = data.ItemData[FeatureSet.Alo.Enabled];
        // The casts require the stored cells to be bool and int, matching the column types
        // GetFeatureData writes.
        localFeatureData.FeatureEnabled = (bool) enabledItem.FeatureData.Rows[0][FeatureSet.Alo.Enabled];

        FeatureItemData configurationItem = data.ItemData[FeatureSet.Alo.Value];
        localFeatureData.AloValue.Value = (int) configurationItem.FeatureData.Rows[0][FeatureSet.Alo.Value];

        localFeatureData.Validate();

        return localFeatureData;
    }

    public override void ReadEnabled()
    {
        AloScript aloScript = (AloScript) Script;
        ExecuteReadWriteFunction(() => aloScript.ReadEnabled(ReadNode), FeatureSet.Alo.Enabled);
    }

    public override void ReadConfiguration()
    {
        AloScript aloScript = (AloScript)Script;
        ExecuteReadWriteFunction(() => aloScript.ReadValue(ReadNode), FeatureSet.Alo.Value);
    }

    public override void WriteConfiguration()
    {
        AloScript aloScript = (AloScript)Script;
        // Enabled and value are copied into locals before the lambda is built, so the write sends
        // what the model held at this call even if the action runs later.
        bool enabled = AloModel.FeatureEnabled;
        int aloValue = AloModel.AloValue.Value;
        // Both values go out in one write, tracked under the Value item name; AloScript throws for
        // a value outside 0–3.
        ExecuteReadWriteFunction(() => aloScript.WriteConfiguration(enabled, aloValue, WriteNode), FeatureSet.Alo.Value);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // The script's table for this name must hold at least one row; names other than the two
        // ALO items are ignored, and results go to TempAloModel, leaving Model unchanged.
        DataTable table = Script.GetData(featureName);

        if (featureName == FeatureSet.Alo.Enabled) TempAloModel.FeatureEnabled = (bool)table.Rows[0][FeatureSet.Alo.Enabled];
        else if (featureName == FeatureSet.Alo.Value) TempAloModel.AloValue.Value = (int)table.Rows[0][FeatureSet.Alo.Value];
    }
}
