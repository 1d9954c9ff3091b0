using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureLineSwitch;
using Utility;
using String = System.String;

/// <summary>
/// Holds all needed methods to add, read or modify the data of the line circuit series.
/// </summary>
internal class LineSwitchDataHandler : FeatureDataHandlerBase, IFileDataHandler

{
    /// <summary>
    /// Initializes a new instance of the <see cref="LineSwitchDataHandler"/> class.
    /// </summary>
    /// <param name="model">The view model for the line circuit.</param>
    public LineSwitchDataHandler(LineSwitchViewModel model)
        : base(model, FeatureSet.LineSwitch)
    {
    }
    #region Properties

    /// <summary>
    /// Gets the line circuit view model data of the view model property <see cref="FeatureDataHandlerBase.Model"/>.
    /// </summary>
    private LineSwitchViewModelData Data
    {
        // This cast throws InvalidCastException when the base Model is not a
        // LineSwitchViewModelData, so this handler only works with the view model type passed to
        // its constructor.
        get { return (LineSwitchViewModelData)this.Model; }
    }

    /// <summary>
    /// Gets the line circuit view model data of the view model property <see cref="FeatureDataHandlerBase.TempModel"/>.
    /// </summary>
    private LineSwitchViewModelData TempData
    {
        // The same cast rule applies to TempModel, which collects values read from the device
        // before they are applied.
        get { return (LineSwitchViewModelData)this.TempModel; }
    }
    #endregion

    /// <summary>
    /// Indicates whether the data of the view model are valid for saving.
    /// </summary>
    /// <returns>boolean if data valid or not</returns>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }
    #region IFileDataHandler Members

    /// <summary>
    /// This method is used to convert the model data of the property <see cref="FeatureDataHandlerBase.Model" /> into a generic
    /// feature data. For all FLOW file save operation this generic feature data is used.
    /// </summary>
    /// <param name="allowSaving"></param>
    /// <returns>
    /// Return the holder of the data of the line circuit - <see cref="FeatureData" />.
    /// </returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The feature data is always created with id, extension and version, so callers get a
        // valid header even when no items are added.
        var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        if (!Data.IsValid)
        {
            var message = String.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid,
                                        this.FeatureId);

            // On invalid data the error is reported and the header-only feature data is returned,
            // not null, so callers must not treat a non-null result as complete.
            InvokeErrorMessage(message, null);
            return featureData;
        }
        // Only if the data are allow to be saved (configuration file (cable) do not allowed to save the data.
        if (allowSaving == true)
        {
            // Check if the enabled is present in the view model.
            if (Model.HasEnabled)
            {
                // Create enabled feature item data
                DataTable dataTableEnabled = new DataTable(FeatureSet.LineSwitch.Enabled);

                dataTableEnabled.Columns.Add(FeatureSet.LineSwitch.Enabled, typeof (bool));

                dataTableEnabled.Rows.Add(Data.FeatureEnabled);

                var itemDataEnabled = new FeatureItemData
                {
                    ItemName = FeatureSet.LineSwitch.Enabled,
                    FeatureData = dataTableEnabled
                };

                // ItemData is keyed by item name, and each name is added at most once per call;
                // adding the same name twice would throw on a dictionary key.
                featureData.ItemData.Add(itemDataEnabled.ItemName, itemDataEnabled);
            }

            // Create voltage level item data
            DataTable dataTableValues = new DataTable(FeatureSet.LineSwitch.Values);

            // The column names here must match the ones read back in SetFeatureData and
            // HandleFeatureDataReceived, or the lookups by name will fail.
            dataTableValues.Columns.Add(FeatureSet.LineSwitch.HighVreg, typeof (int));
            dataTableValues.Columns.Add(FeatureSet.LineSwitch.LowVreg, typeof (int));

            // Row values are given in column order, so HighVreg comes first and LowVreg second;
            // swapping them would silently store each level in the other column.
            dataTableValues.Rows.Add(Data.HighVoltageLevel.Value, Data.LowVoltageLevel.Value);

            var itemDataValues = new FeatureItemData
                          {
                              ItemName = FeatureSet.LineSwitch.Values,
                              FeatureData = dataTableValues
                          };

            featureData.ItemData.Add(itemDataValues.ItemName, itemDataValues);

            // The fade item is written only when the model has fade values, and SetFeatureData
            // requires it back under the same condition.
            if (Data.HasFadeValues)
            {
                // Create fade values data
                DataTable dataTableFade = new DataTable(FeatureSet.LineSwitch.FadeValues);

                dataTableFade.Columns.Add(FeatureSet.LineSwitch.FadeOnTime, typeof (int));
                dataTableFade.Columns.Add(FeatureSet.LineSwitch.SwitchOffDelayTime, typeof (int));
                dataTableFade.Columns.Add(FeatureSet.LineSwitch.FadeOffTime, typeof (int));

                // The values follow the column order: fade-on time, switch-off delay time, then
                // fade-off time.
                dataTableFade.Rows.Add(Data.FadeOnTime.Value,
                                       Data.SwitchOffDelayTime.Value, Data.FadeOffTime.Value);

                var itemDataFade = new FeatureItemData
                                       {
                                           ItemName = FeatureSet.LineSwitch.FadeValues,
                                           FeatureData = dataTableFade
                                       };

                featureData.ItemData.Add(itemDataFade.ItemName, itemDataFade);
            }

            // Check if second line circuit is present in the view model.
            if (Data.HasSecondEnabled)
            {
                // Create second min dim level enabled data
                DataTable dataTableIsSecondMinDimLevelEnabled = new DataTable(FeatureSet.LineSwitch.LevelTwoEnabled);

                dataTableIsSecondMinDimLevelEnabled.Columns.Add(FeatureSet.LineSwitch.LevelTwoEnabled, typeof(bool));

                // Each second-level setting is stored as its own single-row table, so
                // LevelTwoEnabled, LevelTwoDelayTime and LevelTwoValue are three separate items.
                dataTableIsSecondMinDimLevelEnabled.Rows.Add(Data.LevelTwoEnabled.Value);

                var itemDataSecondMinDimLevelEnabled = new FeatureItemData
                {
                    ItemName = FeatureSet.LineSwitch.LevelTwoEnabled,
                    FeatureData = dataTableIsSecondMinDimLevelEnabled
                };

                featureData.ItemData.Add(itemDataSecondMinDimLevelEnabled.ItemName, itemDataSecondMinDimLevelEnabled);

                // Create second minimum dim level delay time data
                DataTable dataTableSecondMinDimLevelDelayTime = new DataTable(FeatureSet.LineSwitch.LevelTwoDelayTime);

                dataTableSecondMinDimLevelDelayTime.Columns.Add(FeatureSet.LineSwitch.LevelTwoDelayTime,
                                              typeof(int));

                dataTableSecondMinDimLevelDelayTime.Rows.Add(Data.LevelTwoSwitchOffDelayTime.Value);

                var itemSecondMinDimLevelDelayTime = new FeatureItemData
                {
                    ItemName = FeatureSet.LineSwitch.LevelTwoDelayTime,
                    FeatureData = dataTableSecondMinDimLevelDelayTime
                };

                featureData.ItemData.Add(itemSecondMinDimLevelDelayTime.ItemName, itemSecondMinDimLevelDelayTime);

                // Create second minimum dim level value data
                DataTable dataTableSecondMinDimLevelValue = new DataTable(FeatureSet.LineSwitch.LevelTwoValue);

                dataTableSecondMinDimLevelValue.Columns.Add(FeatureSet.LineSwitch.LevelTwoValue,
                                              typeof(int));

                dataTableSecondMinDimLevelValue.Rows.Add(Data.LevelTwo.Value);

                var itemSecondMinDimLevelValue = new FeatureItemData
                {
                    ItemName = FeatureSet.LineSwitch.LevelTwoValue,
                    FeatureData = dataTableSecondMinDimLevelValue
                };

                featureData.ItemData.Add(itemSecondMinDimLevelValue.ItemName, itemSecondMinDimLevelValue);
            }
        }
        return featureData;
    }

    /// <summary>
    /// This method is used to convert the generic feature data into the view model data and
    /// set them as property <see cref="FeatureDataHandlerBase.Model" />.
    /// </summary>
    /// <param name="data">The generic feature data of the line circuit which will be used for the view model.</param>
    /// <param name="allowLoadingEnabled">Indicate if from the FHF (feature header) the feature shall be loaded or from the attributes </param>
    /// <param name="allowLoadingConfiguration">Indicate if from the FHF (feature header) the feature shall be loaded or from the attributes </param>
    /// <returns>
    /// Returns the new created view model.
    /// </returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Loaded data is converted to the version of the current model, not to the version stored
        // in the data.
        int featureVersion = this.Model.FeatureVersion;

        IFeatureConversion conversion = new LineSwitchConversion();
        // Data that cannot be converted to the model version is rejected before any item is read.
        if (conversion.ConversionPossible(data, featureVersion))
        {
            List<string> errors = new List<string>();
            try
            {
                // The conversion works on the passed data, so the item checks below see the
                // converted layout.
                conversion.ConvertData(data, featureVersion, errors);
            }
            catch (Exception)
            {
                // Any exception during conversion is reported as invalid loaded data and loading
                // stops with a null result.
                InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
                return null;
            }
        }
        else
        {
            // This message also carries the stored version, so the user can see which version
            // could not be converted.
            InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion), null);
            return null;
        }

        // The voltage level item is required in every case, even when the configuration is not
        // loaded.
        if (data.ItemData.ContainsKey(FeatureSet.LineSwitch.Values) == false)
        {
            InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
            return null;
        }

        // Changes go to a clone, so the current Model stays untouched when any check below returns
        // null.
        var lineSwitchViewModelData = (LineSwitchViewModelData)this.Model.Clone();

        if (lineSwitchViewModelData.HasFadeValues)
        {
            // The fade item is required only when the model supports fade values, matching the
            // rule used when saving.
            if (data.ItemData.ContainsKey(FeatureSet.LineSwitch.FadeValues) == false)
            {
                InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
                return null;
            }
        }

        // Only if enabled is present in the view model
        if (Model.HasEnabled)
        {
            // The enabled item is required whenever the model has an enabled flag, even if
            // allowLoadingEnabled is false.
            if (data.ItemData.ContainsKey(FeatureSet.LineSwitch.Enabled) == false)
            {
                InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
                return null;
            }
        }

        // Only for line circuits without a second line circuit
        if (Data.HasSecondEnabled == false)
        {
            // Data with a second level cannot be loaded into a model without one; this rejects
            // such data instead of dropping the values.
            if (data.ItemData.ContainsKey(FeatureSet.LineSwitch.LevelTwoEnabled) == true)
            {
                InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
                return null;
            }
        }

        // Only for line circuits with a second line circuit
        if (Data.HasSecondEnabled == true)
        {
            // A model with a second level needs the LevelTwoEnabled item in the data.
            if (data.ItemData.ContainsKey(FeatureSet.LineSwitch.LevelTwoEnabled) == false)
            {
                InvokeErrorMessage(String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
                return null;
            }
        }

        // The enabled flag is taken from the data only when the model has one and the caller
        // allows it; otherwise the cloned value is kept.
        if (Model.HasEnabled && allowLoadingEnabled)
        {
            var itemData = data.ItemData[FeatureSet.LineSwitch.Enabled];
            // Only the first row is read, and the cast requires the stored value to be a bool.
            lineSwitchViewModelData.FeatureEnabled = (bool)itemData.FeatureData.Rows[0][FeatureSet.LineSwitch.Enabled];
        }

        if (allowLoadingConfiguration)
        {
            var itemData = data.ItemData[FeatureSet.LineSwitch.Values];
            // Both levels are read by column name, so the column order in the table does not
            // matter here; the casts require int values.
            lineSwitchViewModelData.HighVoltageLevel.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.LineSwitch.HighVreg];
            lineSwitchViewModelData.LowVoltageLevel.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.LineSwitch.LowVreg];
            // The minimum dim level is not part of the saved data, so it is kept from the current
            // model.
            lineSwitchViewModelData.MinDimLevel.Value = ((LineSwitchViewModelData)this.Model).MinDimLevel.Value;
            if (lineSwitchViewModelData.HasFadeValues)
            {
                var itemDataFade = data.ItemData[FeatureSet.LineSwitch.FadeValues];
                lineSwitchViewModelData.FadeOnTime.Value = (int)itemDataFade.FeatureData.Rows[0][FeatureSet.LineSwitch.FadeOnTime];
                lineSwitchViewModelData.SwitchOffDelayTime.Value = (int)itemDataFade.FeatureData.Rows[0][FeatureSet.LineSwitch.SwitchOffDelayTime];
                lineSwitchViewModelData.FadeOffTime.Value = (int)itemDataFade.FeatureData.Rows[0][FeatureSet.LineSwitch.FadeOffTime];
            }
            // Only for line circuits with a second line circuit
            if (lineSwitchViewModelData.HasSecondEnabled)
            {
                // The delay time and value items are read without a presence check of their own;
                // only LevelTwoEnabled is checked above.
                var itemDataIsMinDimLevelValueTo = data.ItemData[FeatureSet.LineSwitch.LevelTwoEnabled];
                lineSwitchViewModelData.LevelTwoEnabled.Value = (bool)itemDataIsMinDimLevelValueTo.FeatureData.Rows[0][FeatureSet.LineSwitch.LevelTwoEnabled];

                var itemDataValue = data.ItemData[FeatureSet.LineSwitch.LevelTwoDelayTime];
                lineSwitchViewModelData.LevelTwoSwitchOffDelayTime.Value = (int)itemDataValue.FeatureData.Rows[0][FeatureSet.LineSwitch.LevelTwoDelayTime];

                var itemDataDelayTime = data.ItemData[FeatureSet.LineSwitch.LevelTwoValue];
                lineSwitchViewModelData.LevelTwo.Value = (int)itemDataDelayTime.FeatureData.Rows[0][FeatureSet.LineSwitch.LevelTwoValue];
            }
        }
        // Validation runs after all values are set, so the returned model reflects the loaded
        // values together.
        lineSwitchViewModelData.Validate();
        
        return lineSwitchViewModelData;
    }
    #endregion

    #region FeatureFormBase Members

    /// <summary>
    /// This method is used to read the configuration data from the device and displayed it in the view model.
    /// </summary>
    public override void ReadConfiguration()
    {
        // The base script must be a LineSwitchScript; the direct cast throws otherwise. The fade
        // and second-level handlers are optional and found with "as", so null means the device
        // does not support them.
        var lineSwitchScript = (LineSwitchScript)Script;
        var lineSwitchScriptV2 = Script as FadeStateHandler;

        //read min dim observe minimum switch off delay time
        ExecuteReadWriteFunction(() => lineSwitchScript.ReadMinDimLevel(ReadNode), FeatureSet.LineSwitch.MinDimLevel);

        //read Low and high vreg
        ExecuteReadWriteFunction(() => lineSwitchScript.RefreshState(ReadNode), FeatureSet.LineSwitch.Values);
       
       // Fade values are read only when the script supports them; otherwise the temp model keeps
       // its current fade values.
       if (lineSwitchScriptV2 != null)
        {
            //read LED fade time
            ExecuteReadWriteFunction(() => lineSwitchScriptV2.RefreshFadeValues(ReadNode), FeatureSet.LineSwitch.FadeValues);
        }

        var lineSwitchScriptV4 = Script as LineSwitchFeature;

        // The three second-level values are read only when the script is a LineSwitchFeature.
        if (lineSwitchScriptV4 != null)
        {
            //read LevelTwoEnabled
            ExecuteReadWriteFunction(() => lineSwitchScriptV4.ReadEnabledState(ReadNode), FeatureSet.LineSwitch.LevelTwoEnabled);

            //read LevelTwoSwitchOffDelayTime
            ExecuteReadWriteFunction(() => lineSwitchScriptV4.ReadDelayTime(ReadNode), FeatureSet.LineSwitch.LevelTwoDelayTime);

            //read LevelTwo
            ExecuteReadWriteFunction(() => lineSwitchScriptV4.ReadLevelTwoValue(ReadNode), FeatureSet.LineSwitch.LevelTwoValue);
        }
    }

    /// <summary>
    /// This method is used to read the enabled configuration data from the device and saved it in the view model.
    /// </summary>
    public override void ReadEnabled()
    {
        // Only if enabled is present in the view model
        if (Model.HasEnabled)
        {
            // This cast throws when the script is not a LineSwitchState, so it is done only when
            // the model has an enabled flag.
            var lineSwitchScript = (LineSwitchState)Script;
            ExecuteReadWriteFunction(() => lineSwitchScript.QueueEnabledRead(ReadNode), FeatureSet.LineSwitch.Enabled);
        }
    }

    /// <summary>
    /// This method is used to write the configuration data of the view model into the device.
    /// </summary>
    public override void WriteConfiguration()
    {
        // Writing follows the same capability rules as reading: voltage levels always, fade values
        // and second-level values only when the script supports them.
        var lineSwitchScript = (LineSwitchScript)Script;
        var lineSwitchScriptV2 = Script as FadeStateHandler;

        //write Low and High vreg
        ExecuteReadWriteFunction(() => lineSwitchScript.SetVoltageLevels(Data.HighVoltageLevel.Value, Data.LowVoltageLevel.Value, WriteNode), FeatureSet.LineSwitch.Values);

        if (lineSwitchScriptV2 != null)
        {
            //write LED fade time
            ExecuteReadWriteFunction(() => lineSwitchScriptV2.SetFadeValues(Data.FadeOnTime.Value, Data.SwitchOffDelayTime.Value, Data.FadeOffTime.Value, WriteNode), FeatureSet.LineSwitch.FadeValues);
        }

        var lineSwitchScriptV4 = Script as LineSwitchFeature;

        if (lineSwitchScriptV4 != null)
        {
            //write LevelTwoEnabled
            ExecuteReadWriteFunction(() => lineSwitchScriptV4.WriteEnabledState2(Data.LevelTwoEnabled.Value, WriteNode), FeatureSet.LineSwitch.LevelTwoEnabled);

            //write LevelTwoSwitchOffDelayTime
            ExecuteReadWriteFunction(() => lineSwitchScriptV4.WriteDelayTime(Data.LevelTwoSwitchOffDelayTime.Value, WriteNode), FeatureSet.LineSwitch.LevelTwoDelayTime);

            //write LevelTwo
            ExecuteReadWriteFunction(() => lineSwitchScriptV4.WriteLevelTwoValue(Data.LevelTwo.Value, WriteNode), FeatureSet.LineSwitch.LevelTwoValue);
        }
    }

    /// <summary>
    /// This method is used to write the enabled configuration data of the view model into the device.
    /// </summary>
    public override void WriteEnabled()
    {
        // Only if enabled is present in the view model
        if (Model.HasEnabled)
        {
            var lineSwitchScript = (LineSwitchState)Script;
            // The enabled flag is taken from Model, not from TempModel.
            ExecuteReadWriteFunction(() => lineSwitchScript.QueueEnabledUpdate(Model.FeatureEnabled, WriteNode), FeatureSet.LineSwitch.Enabled);
        }
    }

    /// <summary>
    /// This method is used to handle a get configuration data result.
    /// </summary>
    /// <param name="featureName">
    /// Name of the feature value which has been configured - <see cref="HandleFeatureDataReceivedBase" />
    /// </param>
    public override void HandleFeatureDataReceived(String featureName)
    {
        // The table returned for a feature name is expected to hold at least one row; each branch
        // reads only row 0.
        var table = Script.GetData(featureName);

        // NOTE:
        // Take care when changing the order of the if statements in this function.
        // VarioUsb sends the data sets according to the internal feature order e.g. FADE_VALUES will
        // be send before the enable field. So the value are added in the corresponding order of
        // VarioUsb e.g. the Enabled will field be set, after the model has been initialized with
        // default values.

        if(featureName == FeatureSet.LineSwitch.Enabled)
        {
            // The received enabled value goes to TempData, not to Model.
            bool enabled = (bool)table.Rows[0][FeatureSet.LineSwitch.Enabled];
            this.TempData.FeatureEnabled = enabled;
        }
        else if (featureName == FeatureSet.LineSwitch.MinDimLevel)
        {
            // The minimum dim level is updated only from the device, since it is not stored in the
            // feature data.
            int minDimLevelValue = (int)table.Rows[0][FeatureSet.LineSwitch.MinDimLevel];
            this.TempData.MinDimLevel.Value = minDimLevelValue;
        }
        else if (featureName == FeatureSet.LineSwitch.Values)
        {
            // Both levels come in one table and are set together.
            var lowVoltageLevelValue = (int)table.Rows[0][FeatureSet.LineSwitch.LowVreg];
            var highVoltageLevelValue = (int)table.Rows[0][FeatureSet.LineSwitch.HighVreg];
            this.TempData.LowVoltageLevel.Value = lowVoltageLevelValue;
            this.TempData.HighVoltageLevel.Value = highVoltageLevelValue;
        }
        else if (featureName == FeatureSet.LineSwitch.FadeValues)
        {
            // All three fade times come in a single table.
            this.TempData.FadeOnTime.Value = (int)table.Rows[0][FeatureSet.LineSwitch.FadeOnTime];
            this.TempData.SwitchOffDelayTime.Value = (int)table.Rows[0][FeatureSet.LineSwitch.SwitchOffDelayTime];
            this.TempData.FadeOffTime.Value = (int)table.Rows[0][FeatureSet.LineSwitch.FadeOffTime];
        }
        else if (featureName == FeatureSet.LineSwitch.LevelTwoEnabled)
        {
            // Save the second min dim level is enabled status
            this.TempData.LevelTwoEnabled.Value = (bool)table.Rows[0][FeatureSet.LineSwitch.LevelTwoEnabled];
        }
        else if (featureName == FeatureSet.LineSwitch.LevelTwoDelayTime)
        {
            // Save the second min dim level delay time value
            this.TempData.LevelTwoSwitchOffDelayTime.Value = (int)table.Rows[0][FeatureSet.LineSwitch.LevelTwoDelayTime];
        }
        else if (featureName == FeatureSet.LineSwitch.LevelTwoValue)
        {
            // Save the second min dim level value value
            this.TempData.LevelTwo.Value = (int)table.Rows[0][FeatureSet.LineSwitch.LevelTwoValue];
        }
    }
    #endregion
}
