/*
 * Moves the Lanralin feature's settings between the view-model, a saved FeatureData record and a
 * device script. GetFeatureData packs the enabled flag and the integer value into one-row
 * DataTables keyed by item name, and SetFeatureData reads them back into a clone of the current
 * model. The Read and Write overrides choose a script branch by its runtime type and hand reset or
 * queue calls to ExecuteReadWriteFunction under an item name. HandleFeatureDataReceived copies
 * what the script returns for that item name into the temporary model.
 */
using System.Data;
using FeatureLanralin;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;
using FeatureGenerics;

internal class LanralinDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constructor
    public LanralinDataHandler(LanralinViewModel viewModel) : base(viewModel, FeatureSet.Lanralin)
    {

    }
    #endregion

    #region Base Method
    /// <summary>
    /// Both casts throw InvalidCastException if the base model is not a LanralinViewModelData.
    /// </summary>
    private LanralinViewModelData ModelData => (LanralinViewModelData) Model;
    private LanralinViewModelData TempModelData => (LanralinViewModelData) TempModel;
    #endregion

    #region Interface methods

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId,Model.FeatureIdExtension, Model.FeatureVersion);
        // An invalid model still returns the record with its id, extension and version, but with
        // no items.
        if (!ModelData.IsValid)
        {
            InvokeErrorMessage(FeatureGenericStrings.DataHandler_Error_WhileSavingFeatureValues, null);
            return data;
        }
        // When saving is not allowed, the returned record carries only the header fields.
        if (allowSaving)
        {
            var enableData = new FeatureItemData()
            {
                ItemName = FeatureSet.Lanralin.Enabled,
                FeatureData = new DataTable(FeatureSet.Lanralin.Enabled),
            };
            enableData.FeatureData.Columns.Add(FeatureSet.Lanralin.Enabled, typeof(bool));
            // Each item table holds exactly one row with one column named after the item.
            enableData.FeatureData.Rows.Add(ModelData.FeatureEnabled);
            data.ItemData.Add(enableData.ItemName, enableData);

            var valueData = new FeatureItemData()
            {
                ItemName = FeatureSet.Lanralin.Value,
                FeatureData = new DataTable(FeatureSet.Lanralin.Value),
            };
            valueData.FeatureData.Columns.Add(FeatureSet.Lanralin.Value, typeof(int));
            valueData.FeatureData.Rows.Add(ModelData.LanralinValue.Value);
            data.ItemData.Add(valueData.ItemName, valueData);
        }
        return data;
    }

    public FeatureViewModel SetFeatureData (FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Both items must be present, otherwise null is returned and nothing is loaded.
        if (!(data.ItemData.ContainsKey(FeatureSet.Lanralin.Enabled) && data.ItemData.ContainsKey(FeatureSet.Lanralin.Value)))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return null;
        }
        // Changes go into a clone, so the current model stays unchanged unless the caller uses the
        // returned view-model.
        var viewModel = (LanralinViewModelData) ModelData.Clone();
        if (allowLoadingEnabled)
        {
            FeatureItemData enableData; 
            // Rows[0] requires at least one row, and the cast throws if that cell is DBNull or not
            // a bool.
            if (data.ItemData.TryGetValue(FeatureSet.Lanralin.Enabled, out enableData))
                viewModel.FeatureEnabled = (bool) enableData.FeatureData.Rows[0][FeatureSet.Lanralin.Enabled];
            // The PWM flag always follows the loaded enabled flag.
            viewModel.PwmEnabled = viewModel.FeatureEnabled;
        }

        if (allowLoadingConfiguration && data.ItemData.ContainsKey(FeatureSet.Lanralin.Value))
        {
            var valueData = data.ItemData[FeatureSet.Lanralin.Value];
            viewModel.LanralinValue.Value = (int) valueData.FeatureData.Rows[0][FeatureSet.Lanralin.Value];
            // The width is recomputed only after the new value is set, because CalculatePwmWidth
            // works from the updated model.
            viewModel.PwmWidth = viewModel.CalculatePwmWidth();
        }
        viewModel.Validate();
        return viewModel;
    }

    public override void ReadEnabled()
    {
        // LanralinValueScriptBase is tested first, and the early return means a script of that
        // type never reaches the second branch.
        var script = Script as LanralinValueScriptBase;
        if (script != null)
        {
            ExecuteReadWriteFunction(() => script.ResetEnabled(ReadNode), FeatureSet.Lanralin.Enabled);
            return;
        }
        var pwmScript = Script as LanralinScriptBase;
        if (pwmScript != null)
        {
            ExecuteReadWriteFunction(() => pwmScript.ResetEnabled(ReadNode), FeatureSet.Lanralin.Enabled);
            return;
        }
    }
    public override void ReadConfiguration()
    {
        var script = Script as LanralinValueScriptBase;
        if (script != null)
        {
            ExecuteReadWriteFunction(() => script.ResetValue(ReadNode), FeatureSet.Lanralin.Value);
            return;
        }
        // A PwmController reads both the value and the PWM control items, one after the other.
        var pwmScriptV1 = Script as PwmController;
        if (pwmScriptV1 != null)
        {
            ExecuteReadWriteFunction(() => pwmScriptV1.ResetValue(ReadNode), FeatureSet.Lanralin.Value);
            ExecuteReadWriteFunction(() => pwmScriptV1.ResetPwm(ReadNode), FeatureSet.Lanralin.PwmCtrl);
            return;
        }
    }

    public override void WriteEnabled()
    {
        var script = Script as LanralinValueScriptBase;
        if (script != null)
        {
            ExecuteReadWriteFunction(() => script.QueueEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.Lanralin.Enabled);
            return;
        }
        var pwmScript = Script as LanralinScriptBase;
        if (pwmScript != null)
        {
            ExecuteReadWriteFunction(() => pwmScript.QueueEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.Lanralin.Enabled);
            return;
        }
    }

    public override void WriteConfiguration()
    {
        // The value-script write happens only while the feature is enabled.
        if (Model.FeatureEnabled)
        {
            var script = Script as LanralinValueScriptBase;
            if (script != null)
                ExecuteReadWriteFunction(() => script.QueueValue(ModelData.LanralinValue.Value, WriteNode), FeatureSet.Lanralin.Value);
        }
        // The PwmController branch runs whether or not the feature is enabled, and passes the
        // enabled flag along with the width to QueuePwm.
        var pwmScriptV1 = Script as PwmController;
        if (pwmScriptV1 != null)
        {
            ExecuteReadWriteFunction(() => pwmScriptV1.QueueValue(ModelData.LanralinValue.Value, WriteNode), FeatureSet.Lanralin.Value);
            ExecuteReadWriteFunction(() => pwmScriptV1.QueuePwm(ModelData.FeatureEnabled, ModelData.PwmWidth, WriteNode), FeatureSet.Lanralin.PwmCtrl);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.Lanralin.Enabled)
        {
            var enableData = Script.GetData(featureName);
            TempModelData.FeatureEnabled = enableData.Rows[0].Field<bool>(FeatureSet.Lanralin.Enabled);
        }
        else if (featureName == FeatureSet.Lanralin.Value)
        {
            var valueData = Script.GetData(featureName);
            var lanralinValue = valueData.Rows[0].Field<int>(FeatureSet.Lanralin.Value);
            // Example: a value of 2 from a script that is not an IndicatorFeature is dropped, so
            // the temporary model keeps its previous value, while 2 from an IndicatorFeature is
            // stored.
            var enabled = !(Script is IndicatorFeature);
            bool duplexMode = lanralinValue == 2 && enabled;
            if (duplexMode)
                return;
            TempModelData.LanralinValue.Value = valueData.Rows[0].Field<int>(FeatureSet.Lanralin.Value);
        }
        else if (featureName == FeatureSet.Lanralin.PwmCtrl)
        {
            // A PwmCtrl notification reads three separate tables for period, pulse width and
            // enabled state, and each must have at least one row.
            var pwmPeriodData = Script.GetData(FeatureSet.Lanralin.PwmPeriod);
            TempModelData.PwmPeriod = pwmPeriodData.Rows[0].Field<int>(FeatureSet.Lanralin.PwmPeriod);

            var pwmPulseWidthData = Script.GetData(FeatureSet.Lanralin.PwmPulseWidth);
            TempModelData.PwmWidth = pwmPulseWidthData.Rows[0].Field<int>(FeatureSet.Lanralin.PwmPulseWidth);

            var pwmEnableData = Script.GetData(FeatureSet.Lanralin.PwmEnabled);
            TempModelData.PwmEnabled = pwmEnableData.Rows[0].Field<bool>(FeatureSet.Lanralin.PwmEnabled);
        }
    }
    #endregion

}
