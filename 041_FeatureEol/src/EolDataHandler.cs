/*
 * Converts the EOL feature's enabled flag and integer EOL value between the view model and
 * DataTables, for file save and load, and sends device reads and writes through the EolScriptBase
 * script. GetFeatureData builds one single-row, single-column table per item, keyed by
 * FeatureSet.Eol.Enabled and FeatureSet.Eol.Value. SetFeatureData reads those same tables back
 * into a clone of Model. Device data that arrives is written into TempModel, not Model. Writes
 * always send the values held in Model.
 */
using Utility;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System;
using System.Data;


internal class EolDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    

    public EolDataHandler(FeatureEol.EOLViewModel model) : base(model, FeatureSet.Eol)
    {
    }

    
    /// <summary>
    /// Typed view of the base Model; the cast throws InvalidCastException if Model is not an
    /// EOLViewModelData.
    /// </summary>
    private FeatureEol.EOLViewModelData EolModel
    {
        get
        {
            return (FeatureEol.EOLViewModelData)Model;
        }
    }

    
    private FeatureEol.EOLViewModelData TempEolModel
    {
        get
        {
            return (FeatureEol.EOLViewModelData)TempModel;
        }
    }

    #region Member Functions Data IO using File / IFileDataHandler

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// Always returns a FeatureData carrying the id, extension and version. Items are added only
    /// when the model is valid and allowSaving is true. An invalid model raises an error message
    /// and returns the empty container. allowSaving false returns it empty with no error.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData featureData = new FeatureData(this.FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        if (!Model.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId), null);
            return featureData;
        }
        if (!allowSaving)
            return featureData;
        // Each table is named after its item key and holds exactly one row, which is the shape
        // SetEnabledData and SetEolValueData require when reading back.
        DataTable table = this.GetEnabledData();
        FeatureItemData enabledItem = new FeatureItemData();
        enabledItem.ItemName = FeatureSet.Eol.Enabled;
        enabledItem.FeatureData = table;
        featureData.ItemData.Add(enabledItem.ItemName, enabledItem);
        FeatureItemData valueItem = new FeatureItemData();
        DataTable valueTable = this.GetEolValueData();
        valueItem.ItemName = FeatureSet.Eol.Value;
        valueItem.FeatureData = valueTable;
        featureData.ItemData.Add(valueItem.ItemName, valueItem);
        return featureData;
    }

    /// <summary>
    /// Both items must be present even when only one of the loading flags is set. Otherwise an
    /// error is raised and null is returned.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.Eol.Enabled) || !data.ItemData.ContainsKey(FeatureSet.Eol.Value))
        {
            InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
            return null;
        }
        // Loading into a clone leaves Model unchanged; the caller receives the filled clone as the
        // result.
        FeatureEol.EOLViewModelData featureEolViewModelData = (FeatureEol.EOLViewModelData) Model.Clone();
        if (allowLoadingEnabled)
        {
            DataTable table = data.ItemData[FeatureSet.Eol.Enabled].FeatureData;
            this.SetEnabledData(table, featureEolViewModelData);
        }
        if (allowLoadingConfiguration)
        {
            DataTable table = data.ItemData[FeatureSet.Eol.Value].FeatureData;
            this.SetEolValueData(table, featureEolViewModelData);
        }
        // Validation runs after both loads, so statuses reflect the combined enabled and value
        // state. It also runs when neither flag allowed loading.
        featureEolViewModelData.Validate();
        return featureEolViewModelData;
    }

    #endregion

    #region Member Functions Data IO using EOLScript
    /// <summary>
    /// Function to read the EOL enabled flag from the device
    /// </summary>
    public override void ReadEnabled()
    {
        EolScriptBase eolScript = (EolScriptBase)Script;
        // Each device operation is wrapped by ExecuteReadWriteFunction together with the item name
        // it concerns; the read result is not used here.
        this.ExecuteReadWriteFunction(() => eolScript.ReadEnabled(this.ReadNode), FeatureSet.Eol.Enabled);
    }

    /// <summary>
    /// Function to read the EOL config value from the device
    /// </summary>
    public override void ReadConfiguration()
    {
        EolScriptBase eolScript = (EolScriptBase)Script;
        this.ExecuteReadWriteFunction(() => eolScript.ReadEolValue(this.ReadNode), FeatureSet.Eol.Value);
    }

    /// <summary>
    /// Function to write the EOL enabled flag to the device
    /// </summary>
    public override void WriteEnabled()
    {
        EolScriptBase eolScript = (EolScriptBase)Script;
        this.ExecuteReadWriteFunction(() => eolScript.SetEnabled(this.Model.FeatureEnabled, this.WriteNode), FeatureSet.Eol.Enabled);
    }

    /// <summary>
    /// Function to write the EOL config value to the device
    /// </summary>
    public override void WriteConfiguration()
    {
        EolScriptBase eolScript = (EolScriptBase)Script;
        // Writes the value from Model, not from TempEolModel, so data read into the temporary
        // model is not sent back unless it has been moved into Model.
        this.ExecuteReadWriteFunction(() => eolScript.SetEolValue(this.EolModel.EOLValue.Value, this.WriteNode), FeatureSet.Eol.Value);
    }

    #endregion

    #region Member Functions

    /// <summary>
    /// Updates the temporary model from the data received for the given <paramref name="featureName"/>.
    /// </summary>
    /// <param name="featureName">The feature name that has been received</param>
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Only the two EOL item names are handled; any other featureName fetches data and then
        // ignores it.
        DataTable data = Script.GetData(featureName);
        if (featureName == FeatureSet.Eol.Enabled)
            this.SetEnabledData(data, this.TempEolModel);
        else if (featureName == FeatureSet.Eol.Value)
            this.SetEolValueData(data, this.TempEolModel);
    }

    private DataTable GetEnabledData()
    {
        DataTable dataTable = new DataTable(FeatureSet.Eol.Enabled);
        dataTable.Columns.Add(FeatureSet.Eol.Enabled, typeof (bool));
        dataTable.Rows.Add(Model.FeatureEnabled);
        return dataTable;
    }

    private DataTable GetEolValueData()
    {
        DataTable dataTable = new DataTable(FeatureSet.Eol.Value);
        dataTable.Columns.Add(FeatureSet.Eol.Value, typeof (int));
        dataTable.Rows.Add(this.EolModel.EOLValue.Value);
        return dataTable;
    }

    private void SetEnabledData(DataTable table, FeatureEol.EOLViewModelData model)
    {
        // A table that lacks the column or does not have exactly one row is ignored, leaving the
        // model value as it was. An empty table, for example, changes nothing.
        if (!table.Columns.Contains(FeatureSet.Eol.Enabled) || table.Rows.Count != 1)
            return;
        // Unboxing requires the cell to hold a bool; DBNull or another type throws
        // InvalidCastException.
        model.FeatureEnabled = (bool) table.Rows[0][FeatureSet.Eol.Enabled];
    }

    private void SetEolValueData(DataTable table, FeatureEol.EOLViewModelData model)
    {
        if (!table.Columns.Contains(FeatureSet.Eol.Value) || table.Rows.Count != 1)
            return;
        // Same single-row rule as for the enabled flag; the cell must hold an int, or the unboxing
        // cast throws.
        model.EOLValue.Value = (int) table.Rows[0][FeatureSet.Eol.Value];
    }
    #endregion
}
