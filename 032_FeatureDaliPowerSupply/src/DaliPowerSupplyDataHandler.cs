/*
 * Connects the DALI power supply view model with saved files and with the device script; the only
 * value handled is the enabled flag. GetFeatureData stores that flag as a one-column, one-row
 * DataTable under the Enabled item key, and SetFeatureData reads that same cell back into a clone
 * of the current model. ReadEnabled and WriteEnabled hand the script's queue calls to
 * ExecuteReadWriteFunction. HandleFeatureDataReceived then copies a returned enabled value into
 * TempModel, not Model.
 */
using FeatureDaliPowerSupply;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using Utility;

internal class DaliPowerSupplyDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constructor

    public DaliPowerSupplyDataHandler(DaliPowerSupplyViewModel model) : base(model, FeatureSet.DaliPowerSupply) { }

    #endregion

    #region Protected Properties

    /// <summary>
    /// Represents the strongly typed model for the data handler.
    /// </summary>
    private DaliPowerSupplyViewModelData TypedModel => (DaliPowerSupplyViewModelData)Model;

    /// <summary>
    /// Represents the strongly typed temp model for the data handler.
    /// </summary>
    private DaliPowerSupplyViewModelData TypedTempModel => (DaliPowerSupplyViewModelData)TempModel;

    #endregion

    #region Public Methods / IFileDataHandler Implementation

    /// <summary>
    /// Defines if data is valid for saving
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// Returns the Feature object in the saving format
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // An invalid model still returns a FeatureData, with the feature id, extension and version
        // set but no items in ItemData, after reporting the error.
        if (!Model.IsValid)
        {
            string msg = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(msg);
            return data;
        }

        FeatureItemData featureItemData = null;

        DataTable dtEnabled = new DataTable();

        dtEnabled.Columns.Add(FeatureSet.DaliPowerSupply.Enabled, typeof(bool));
        // One value for the single bool column gives exactly one row, which SetFeatureData later
        // reads back as Rows[0].
        dtEnabled.Rows.Add(Model.FeatureEnabled);
        featureItemData = new FeatureItemData
        {
            ItemName = FeatureSet.DaliPowerSupply.Enabled,
            FeatureData = dtEnabled
        };

        data.ItemData.Add(featureItemData.ItemName, featureItemData);

        return data;
    }

    /// <summary>
    /// Sets the Feature object from a saved format
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Without the Enabled item, loading fails with null rather than a partly filled model.
        if (!data.ItemData.ContainsKey(FeatureSet.DaliPowerSupply.Enabled))
        {
            string msg = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(msg);
            return null;
        }

        // Loading works on a clone, so the live Model stays unchanged and the caller decides what
        // to do with the returned copy.
        DaliPowerSupplyViewModelData tempModel = (DaliPowerSupplyViewModelData)TypedModel.Clone();

        // No configuration items are stored for this feature, so allowing configuration only
        // re-validates the clone.
        if (allowLoadingConfiguration)
        {
            tempModel.Validate();
        }

        if (allowLoadingEnabled)
        {
            var devicePropertiesItemData = data.ItemData[FeatureSet.DaliPowerSupply.Enabled];

            // This expects the row written by GetFeatureData; if enabled loading is not allowed,
            // the clone keeps the current model's flag.
            tempModel.FeatureEnabled = (bool)devicePropertiesItemData.FeatureData.Rows[0][FeatureSet.DaliPowerSupply.Enabled];
        }

        return tempModel;
    }

    #endregion

    #region Private Methods / Data Exchange

    /// <summary>
    /// Read enabled 
    /// </summary>
    public override void ReadEnabled()
    {
        // QueueReadEnabled clears the script's Enabled table before it queues the read, so old
        // rows do not remain.
        ExecuteReadWriteFunction(() => ((DaliPowerSupplyScriptBase)Script).QueueReadEnabled(ReadNode), FeatureSet.DaliPowerSupply.Enabled);
    }

    /// <summary>
    /// Write enabled
    /// </summary>
    public override void WriteEnabled()
    {
        ExecuteReadWriteFunction(() => ((DaliPowerSupplyScriptBase)Script).QueueWriteEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.DaliPowerSupply.Enabled);
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Handle all the new coming data in the FeatureData
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.DaliPowerSupply.Enabled)
        {
            var values = Script.GetData(featureName);

            // Rows[0] is the row the script adds through AddEnabledRow; the value goes into the
            // temp model, leaving Model as it was.
            TypedTempModel.FeatureEnabled = (bool)values.Rows[0][FeatureSet.DaliPowerSupply.Enabled];
        }
    }
#endregion
}
