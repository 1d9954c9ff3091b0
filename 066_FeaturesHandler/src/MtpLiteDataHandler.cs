using System;
using System.Data;
using FeatureGenerics.DataHandler;
using FeaturesHandler.DataHandler;
using FeaturesHandler.ViewModel;
using Utility;
using FeatureGenerics.ViewModel;

/// <summary>
/// The FeatureDataHandler for the MTPLiteViewModel
/// </summary>
class MtpLiteDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MtpLiteDataHandler"/> class.
    /// </summary>
    /// <param name="model">The model.</param>
    public MtpLiteDataHandler(MTPLiteViewModel model)
        : base(model, FeatureSet.MtpLite)
    { }

    /// <summary>
    /// Gets the temporary model.
    /// </summary>
    /// <value>
    /// The temporary model.
    /// </value>
    private new MTPLiteViewModelData TempModel
    {
        get
        {
            // This cast assumes the base handler was built with MTPLiteViewModelData as its
            // temporary model.
            return (MTPLiteViewModelData)base.TempModel;
        }
    }

    /// <summary>
    /// Is valid for saving.
    /// </summary>
    /// <returns>true if the data is valid and can be saved</returns>
    public bool IsDataValidForSaving()
    {
        return this.Model.IsValid;
    }

    /// <summary>
    /// Gets the data model of the feature.
    /// </summary>
    /// <param name="allowSaving">When this bool is true, we want to verify if the data can be saved. Normally this bool is true</param>
    /// <returns>The datatable with the data from the model</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData fileData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
        if (!this.Model.IsValid)
        {
            // Model is invalid and the data can't be saved
            this.InvokeErrorMessage(string.Format(DataHandlerStrings.SaveFeatureErrorFormat, this.FeatureId), null);
            // An invalid model still yields a FeatureData with id, extension and version but no
            // item data, not null.
            return fileData;
        }
        
        // When saving is not allowed, the result carries only the identification and no Enabled
        // item.
        if (allowSaving)
        {
            // Feature data that is saved as file is included in the 'FeatureEnabled' item data 
            FeatureItemData featureData = new FeatureItemData();
            DataTable enabledTable = this.GetEnabledData();
            featureData.ItemName = FeatureSet.MtpLite.Enabled;
            featureData.FeatureData = enabledTable;
            fileData.ItemData.Add(featureData.ItemName, featureData);
        }

        return fileData;
    }

    /// <summary>
    /// Sets the data model of the feature.
    /// </summary>
    /// <param name="data">The datatable with the model data</param>
    /// <param name="allowLoadingEnabled">When this bool is true, we want to load the enabled data</param>
    /// <param name="allowLoadingConfiguration">When this bool is true, we want to load the configuration</param>
    /// <returns>
    /// The Feature View Model
    /// </returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Without the Enabled item the data is rejected and null is returned, so callers must
        // handle a null model.
        if (!data.ItemData.ContainsKey(FeatureSet.MtpLite.Enabled))
        {
            // This is not our data so we can skip it gracefully
            this.InvokeErrorMessage(string.Format(DataHandlerStrings.LoadFeatureErrorFormat, this.FeatureId), null);
            return null;
        }

        // Make a copy of the current model, so we have a failsafe
        MTPLiteViewModelData fallbackModel = (MTPLiteViewModelData)this.Model.Clone();
        // Work on a clone so that a failed or partial load never changes the live model; the
        // caller gets the clone and decides whether to use it.
        if (allowLoadingEnabled)
        {
            DataTable enabledTable = data.ItemData[FeatureSet.MtpLite.Enabled].FeatureData;
            this.SetEnabledData(enabledTable, fallbackModel);
        }
     
        // Everything is loaded OK! Return the new model
        fallbackModel.Validate();
        return fallbackModel;
    }

    /// <summary>
    /// Reads the 'Enabled' node from the daliprocessor devices
    /// </summary>
    public override void ReadEnabled()
    {
        MtpLiteFeature mtpLiteScript = (MtpLiteFeature)this.Script;
        this.ExecuteReadWriteFunction(() =>
        {
            // The device read goes through ReadNode, and the result is expected back through
            // HandleFeatureDataReceived.
            mtpLiteScript.RefreshState(this.ReadNode);
        }
        , FeatureSet.MtpLite.Enabled);
    }

    /// <summary>
    /// Writes the enabled.
    /// </summary>
    public override void WriteEnabled()
    {
        MtpLiteFeature mtpLiteScript = (MtpLiteFeature)this.Script;
        this.ExecuteReadWriteFunction(() => 
        {
            // Writes the current Model value, not the temporary one.
            mtpLiteScript.ApplyEnabled(this.Model.FeatureEnabled, this.WriteNode);
        }
        , FeatureSet.MtpLite.Enabled);
    }

    /// <summary>
    /// Handles the feature data received.
    /// </summary>
    /// <param name="featureName">Name of the feature.</param>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable table = this.Script.GetData(featureName);
        
        // Data for any other feature name is fetched but ignored.
        if (featureName == FeatureSet.MtpLite.Enabled)
        {
            // Values read from the device go into the temporary model, not the live Model.
            this.SetEnabledData(table, this.TempModel);
        }
    }

    /// <summary>
    /// Gets the enabled data
    /// </summary>
    /// <returns>The datatable with the enabled data for this Feature Data Handler</returns>
    private DataTable GetEnabledData()
    {
        DataTable enabledTable = new DataTable(FeatureSet.MtpLite.Enabled);

        // The column name must equal the key that SetEnabledData looks up, or a saved file loads
        // back without its value.
        enabledTable.Columns.Add(FeatureSet.MtpLite.Enabled, typeof(bool));

        // Add just 1 row with the enabled value
        enabledTable.Rows.Add(this.Model.FeatureEnabled);

        return enabledTable;
    }

    /// <summary>
    /// Sets the enabled data
    /// </summary>
    /// <param name="table">The datatable containing the enabled data for the Feature</param>
    /// <param name="model">The model.</param>
    private void SetEnabledData(DataTable table, FeaturesHandler.ViewModel.MTPLiteViewModelData model)
    {
        // A table without the Enabled column, or with zero or several rows, leaves the model's
        // value unchanged.
        if (table.Columns.Contains(FeatureSet.MtpLite.Enabled))
        {
            // The cast throws if the cell holds DBNull or a non-bool value.
            if (table.Rows.Count == 1)
            {
                // Load the enabled value
                model.FeatureEnabled = (bool)table.Rows[0][FeatureSet.MtpLite.Enabled];
            }
        }
    }
}
