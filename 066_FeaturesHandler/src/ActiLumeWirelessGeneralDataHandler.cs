using System.Data;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;
using FeaturesHandler.DataHandler;

/// <summary>
/// Provides data handling functionality for an actiLume wireless general feature
/// </summary>
class ActiLumeWirelessGeneralDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Creates a new data handler for an actiLume wireless general feature.
    /// </summary>
    /// <param name="viewModel">View model</param>
    public ActiLumeWirelessGeneralDataHandler(FeaturesHandler.ViewModel.ActiLumeWirelessGeneralViewModel viewModel) : base(viewModel, FeatureSet.ActiLumeWirelessGeneral)
    {
    }

    /// <summary>
    /// Hides the base Model with a typed view. The cast throws if the base model is not an
    /// ActiLumeWirelessGeneralViewModelData.
    /// </summary>
    private new FeaturesHandler.ViewModel.ActiLumeWirelessGeneralViewModelData Model
    { 
        get
        {
            return ((FeaturesHandler.ViewModel.ActiLumeWirelessGeneralViewModelData)base.Model);
        }
    }

    /// <summary>
    /// Typed view of the base TempModel, which collects values read from the device. The same cast
    /// rule applies.
    /// </summary>
    private new FeaturesHandler.ViewModel.ActiLumeWirelessGeneralViewModelData TempModel
    {
        get
        {
            return ((FeaturesHandler.ViewModel.ActiLumeWirelessGeneralViewModelData)base.TempModel);
        }
    }

    /// <summary>
    /// Check whether the current model data is valid for saving.
    /// </summary>
    /// <returns>True in case of valid data, false otherwise.</returns>
    public bool IsDataValidForSaving()
    {
        return this.Model.IsValid;
    }

    /// <summary>
    /// Gets feature data
    /// </summary>
    /// <param name="allowSaving">Flag, indicating, whether saving is allowed (due to an example feature start)</param>
    /// <returns>Feature data, without item data in case of invalid data</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The header is built before validation. Callers therefore always get the feature id,
        // extension and version, even when no item data follows.
        FeatureData featureData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);

        // Invalid data is reported and returned without any items, whatever allowSaving says.
        if (!this.Model.IsValid)
        {
            string message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, this.FeatureId);

            base.InvokeErrorMessage(message, null);

            return featureData;
        }
        
        // The Values subfeature
        var itemData = new FeatureItemData();

        itemData.ItemName = FeatureSet.ActiLumeWirelessGeneral.Values;
        // The table name equals the item name. The column order below must match the positional
        // row array that follows.
        itemData.FeatureData = new DataTable(FeatureSet.ActiLumeWirelessGeneral.Values);
        itemData.FeatureData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.Mode, typeof(int));
        itemData.FeatureData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.IrChannel, typeof(int));
        itemData.FeatureData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.SetpointCorrectionFactor, typeof(int));
        itemData.FeatureData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.OccupancyModeOverride, typeof(int));

        // Values are placed by position, so their order must follow the column order above. The
        // table holds exactly one row.
        itemData.FeatureData.Rows.Add(new object[]
                                      {
                                          this.Model.Mode.Value,
                                          this.Model.IrChannel.Value,
                                          this.Model.SetpointCorrectionFactor.Value,
                                          this.Model.OccupancyModeOverride.Value
                                      });

        featureData.ItemData.Add(itemData.ItemName, itemData);

        // The BurnIn subfeature
        itemData = new FeatureItemData();

        itemData.ItemName = FeatureSet.ActiLumeWirelessGeneral.BurnIn;
        itemData.FeatureData = new DataTable(FeatureSet.ActiLumeWirelessGeneral.BurnIn);
        // Single bool column that shares the BurnIn name with its table and item.
        itemData.FeatureData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.BurnIn, typeof(bool));


        itemData.FeatureData.Rows.Add(new object[]
                                      {
                                          this.Model.BurnIn.Value
                                      });

        featureData.ItemData.Add(itemData.ItemName, itemData);

        return featureData;
    }

    /// <summary>
    /// Sets feature data
    /// </summary>
    /// <param name="data">Feature data</param>
    /// <param name="allowLoadingEnabled">Allow loading also enabled state</param>
    /// <param name="allowLoadingConfiguration">Allow loading also feature configuration</param>
    /// <returns>Feature view model, null in case of error</returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Only the Values item is checked here. A file without it is reported as a load error and
        // yields null.
        if (!data.ItemData.ContainsKey(FeatureSet.ActiLumeWirelessGeneral.Values))
        {
            string message = string.Format(DataHandlerStrings.LoadFeatureErrorFormat, this.FeatureId);

            base.InvokeErrorMessage(message, null);

            return null;
        }

        // Loading works on a clone, so the current Model stays unchanged. The caller decides
        // whether to adopt the returned model.
        var model = (FeaturesHandler.ViewModel.ActiLumeWirelessGeneralViewModelData)this.Model.Clone();

        FeatureItemData featureItemData;
        FeatureItemData itemData;

        // The Values subfeature
        featureItemData = data.ItemData[FeatureSet.ActiLumeWirelessGeneral.Values];

        // Only the first row of the Values table is read, matching the single row written by
        // GetFeatureData.
        model.Mode.Value = featureItemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.Mode);
        model.IrChannel.Value = featureItemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.IrChannel);
        model.SetpointCorrectionFactor.Value = featureItemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.SetpointCorrectionFactor);
        model.OccupancyModeOverride.Value = featureItemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.OccupancyModeOverride);

        // The BurnIn subfeature
        itemData = data.ItemData[FeatureSet.ActiLumeWirelessGeneral.BurnIn];

        // Like Values, BurnIn is read from the first row of its own table.
        model.BurnIn.Value = itemData.FeatureData.Rows[0].Field<bool>(FeatureSet.ActiLumeWirelessGeneral.BurnIn);

        // Validation runs after every field is set, so the state it records reflects the loaded
        // values. The model is returned whatever that state is.
        model.Validate();

        return model;
    }

    /// <summary>
    /// Triggers (current) feature data reading
    /// </summary>
    public override void ReadConfiguration()
    {
        // Each subfeature is read by its own call, tagged with its name. That name is what
        // HandleFeatureDataReceived later receives to decide which fields to fill.
        var actilumeScript = (ActiLumeWirelessGeneralFeatureScript)base.Script;

        base.ExecuteReadWriteFunction(() => actilumeScript.ReadGeneralData(this.ReadNode), FeatureSet.ActiLumeWirelessGeneral.Values);
        base.ExecuteReadWriteFunction(() => actilumeScript.ReadBurnInData(this.ReadNode), FeatureSet.ActiLumeWirelessGeneral.BurnIn);
    }

    /// <summary>
    /// Triggers (saved, i.e. current), feature data writing
    /// </summary>
    public override void WriteConfiguration()
    {
        var actilumeScript = (ActiLumeWirelessGeneralFeatureScript)base.Script;

        // Values are written before BurnIn, each as a separate tagged operation.
        base.ExecuteReadWriteFunction(() => actilumeScript.WriteGeneralData(this.GetValuesWriteData(), this.WriteNode), FeatureSet.ActiLumeWirelessGeneral.Values);
        base.ExecuteReadWriteFunction(() => actilumeScript.WriteBurnInData(this.Model.BurnIn.Value, this.WriteNode), FeatureSet.ActiLumeWirelessGeneral.BurnIn);
    }

    /// <summary>
    /// Handles feature data received notification from device.
    /// Call for each subfeature.
    /// </summary>
    /// <param name="featureName">The feature name, the received data relates to.</param>
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Device data goes into TempModel, not Model. Region and CalibratedSetpoint are taken only
        // from the device; GetFeatureData never saves them.
        var data = base.Script.GetData(featureName);

        if (featureName == FeatureSet.ActiLumeWirelessGeneral.Values)
        {
            this.TempModel.Region.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.Region);

            this.TempModel.Mode.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.Mode);

            this.TempModel.CalibratedSetpoint.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.CalibratedSetpoint);

            this.TempModel.IrChannel.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.IrChannel);

            this.TempModel.SetpointCorrectionFactor.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.SetpointCorrectionFactor);

            this.TempModel.OccupancyModeOverride.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeWirelessGeneral.OccupancyModeOverride);
        }

        // This is a separate check rather than an else branch. A feature name matching neither
        // subfeature leaves TempModel untouched.
        if (featureName == FeatureSet.ActiLumeWirelessGeneral.BurnIn)
        {
            this.TempModel.BurnIn.Value = data.Rows[0].Field<bool>(FeatureSet.ActiLumeWirelessGeneral.BurnIn);
        }
    }

    /// <summary>
    /// Gets the data to write for the Values subfeature.
    /// </summary>
    /// <returns>The data to write</returns>
    private ActiLumeWirelessGeneralData GetValuesWriteData()
    {
        // The device data is marked enabled only when at least one mode is available. For example,
        // an empty AvailableModes list gives IsEnabled = false.
        return new ActiLumeWirelessGeneralData()
        {
            IsEnabled = (this.Model.AvailableModes.Count > 0),
            CalibratedSetpoint = this.Model.Mode.Value,
            SetpointCorrectionFactor = this.Model.IrChannel.Value,
            Mode = this.Model.SetpointCorrectionFactor.Value,
            OccupancyModeOverride = this.Model.OccupancyModeOverride.Value
        };
    }
}
