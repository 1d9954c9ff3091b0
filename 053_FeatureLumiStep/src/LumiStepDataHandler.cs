using System;
using System.Data;
using NetworkLayout;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.DataHandler;
using FeatureLumiStep;
using Utility;

/// <summary>
/// Data Handler
/// </summary>
class LumiStepDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constructors
    /// <summary>
    /// Initialize class and call base class
    /// </summary>
    /// <param name="model">Model to interact with</param>
    public LumiStepDataHandler(FeatureViewModel model)
        : base(model, FeatureSet.LumiStep)
    {
    }
    #endregion Constructors
    #region Properties
    /// <summary>
    /// Alias for the model as a LumiStepViewModelData
    /// </summary>
    LumiStepViewModelData CurrentModel { get { return (LumiStepViewModelData)Model; } }
    /// <summary>
    /// Alias for the temporary model as a LumiStepViewModelData
    /// </summary>
    LumiStepViewModelData TempCurrentModel { get { return (LumiStepViewModelData)TempModel; } }
    #endregion Properties
    #region Methods

    #region Validity Checks
    /// <summary>
    /// Check if model data is valid .
    /// </summary>
    /// <returns>Returns true or false indicating model data validity</returns>
    public bool IsDataValidForSaving()
    {
        // Saving depends only on the model's own validity flag, which Validate and the period
        // check set.
        return Model.IsValid;
    }
    #endregion Validity Checks
    #region File Handling
    /// <summary>
    /// Retrieves feature data in FeatureData format
    /// </summary>
    /// <param name="allowSaving">Should saving be allowed</param>
    /// <returns>Feature dat ain FeatureData format</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        //New feature data
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        //If model is invalid
        if (!Model.IsValid)
        {
            // invalid data
            string strErr = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            // An invalid model still returns a FeatureData with the id and version but no items,
            // so callers get an empty result instead of null.
            InvokeErrorMessage(strErr, null);
            //Return an empty data
            return data;
        }
        //If saving is allowed
        if (allowSaving)
        {
            #region Feature Parameters
            //If we are allowed to set the enabled of the feature
            if (CurrentModel.HasEnabled)
            {
                //New data table to store the enabled parameter's value
                DataTable enabledTable = new DataTable(FeatureSet.LumiStep.Enabled);
                //Add required columns to the table
                enabledTable.Columns.Add(FeatureSet.LumiStep.Enabled, typeof(Boolean));
                //Add a new row with the required values
                enabledTable.Rows.Add(CurrentModel.FeatureEnabled);
                //New item to set the enabled status
                FeatureItemData featureItem = new FeatureItemData();
                //Prepare the item
                featureItem.ItemName = FeatureSet.LumiStep.Enabled;
                // Each item holds a one-row table whose table name, column name and item key are
                // the same string; SetFeatureData and ReadEnabledDataTable look values up by that
                // name.
                featureItem.FeatureData = enabledTable;
                //Add it to the final data
                data.ItemData.Add(featureItem.ItemName, featureItem);
            }
            #endregion Enabled Parameter
            #region Parameters Required From This Feature
            //New data table to store the dim period parameter's value
            DataTable durationTable = new DataTable(FeatureSet.LumiStep.DimPeriod);
            //Add required columns to the table
            durationTable.Columns.Add(FeatureSet.LumiStep.DimPeriod, typeof(int));
            //Add a new row with the required values
            durationTable.Rows.Add(CurrentModel.DimPeriod.Value);
            //New item to set the dim period
            FeatureItemData durationItem = new FeatureItemData();
            //Prepare the item
            durationItem.ItemName = FeatureSet.LumiStep.DimPeriod;
            // The period and level are always written when saving is allowed, even when the
            // enabled item is left out.
            durationItem.FeatureData = durationTable;
            //Add it to the final data
            data.ItemData.Add(durationItem.ItemName, durationItem);

            //New data table to store the dim level parameter's value
            DataTable methodTable = new DataTable(FeatureSet.LumiStep.DimLevel);
            //Add required columns to the table
            methodTable.Columns.Add(FeatureSet.LumiStep.DimLevel, typeof(int));
            //Add a new row with the required values
            methodTable.Rows.Add(CurrentModel.DimLevel.Value);

            //New item to set the dim level
            FeatureItemData methodItem = new FeatureItemData();
            //Prepare the item
            methodItem.ItemName = FeatureSet.LumiStep.DimLevel;
            // The keys have to be unique because ItemData.Add would throw on a repeat, and each
            // item is added only once.
            methodItem.FeatureData = methodTable;
            //Add it to the final data
            data.ItemData.Add(methodItem.ItemName, methodItem);
            #endregion Parameters Required From This Feature
        }
        //Return the data
        return data;
    }



    /// <summary>
    /// Keeps the model updated with the corresponding parameter item data
    /// </summary>
    /// <param name="data">Data from CSV file or the device</param>
    /// <param name="allowLoadingEnabled">Should the enabled status be considered when initializing the view model</param>
    /// <param name="allowLoadingConfiguration">Should the configuration status be considered when initializing the view model</param>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        //Check if the required parameter items are present
        if (!((!CurrentModel.HasEnabled || data.ItemData.ContainsKey(FeatureSet.LumiStep.Enabled)) &&
                data.ItemData.ContainsKey(FeatureSet.LumiStep.DimPeriod) &&
                data.ItemData.ContainsKey(FeatureSet.LumiStep.DimLevel)))
        {
            // The period and level items are required, and the enabled item too when the model
            // has HasEnabled, even when only one part is being loaded.
            string strErr = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(strErr, null);
            // Null signals that loading failed, and the current model is left unchanged.
            return null;
        }

        // Changes are made on a clone, so the live model stays as it was until the caller accepts
        // the returned one.
        LumiStepViewModelData newModel = (LumiStepViewModelData)Model.Clone();
        if (allowLoadingEnabled && data.ItemData.ContainsKey(FeatureSet.LumiStep.Enabled))
        {
            DataTable enabledTable = data.ItemData[FeatureSet.LumiStep.Enabled].FeatureData;
            ReadEnabledDataTable(enabledTable, newModel);
        }
        if (allowLoadingConfiguration)
        {
            //To keep setting
            DataTable periodTable = data.ItemData[FeatureSet.LumiStep.DimPeriod].FeatureData;
            DataTable levelTable = data.ItemData[FeatureSet.LumiStep.DimLevel].FeatureData;
            // The casts require int columns with at least one row; a table with no rows or a
            // different column type will throw instead of reporting an error.
            newModel.DimPeriod.Value = (int)periodTable.Rows[(int)FeatureItem.First][FeatureSet.LumiStep.DimPeriod];
            newModel.DimLevel.Value = (int)levelTable.Rows[(int)FeatureItem.First][FeatureSet.LumiStep.DimLevel];

        }
        // Validation runs after both parts are loaded, so a period not in the allowed list is
        // flagged on the returned model.
        newModel.Validate();
        return newModel;
    }
    #endregion File Handling
    #region Device Read
    /// <summary>
    /// Calls the appropriate script based on the version to read the enabled
    /// </summary>
    public override void ReadEnabled()
    {
        //If the current model allows setting of the enabled parameter
        if (CurrentModel.HasEnabled)
        {
            // The cast throws if GetScript returned anything other than DynadimScheduler for the
            // current script.
            DynadimScheduler lumiStepScript = (DynadimScheduler)Script;
            //Execute the read write function for doing tasks before and after reading the required parameter
            //In this feature, there are no steps to be done before or after the read
            ExecuteReadWriteFunction(
                () =>
                {
                    lumiStepScript.RefreshNodeOn(ReadNode);
                },
                FeatureSet.LumiStep.Enabled);
        }
    }
    /// <summary>
    /// Reads the configuration parameters of from the device one by one
    /// </summary>
    public override void ReadConfiguration()
    {
        // The period and level are read as one operation under the Scenes key, and the result
        // arrives through HandleFeatureDataReceived.
        DynadimScheduler lumiStepScript = (DynadimScheduler)Script;
        ExecuteReadWriteFunction(() =>
        {
            //Read the dim period and dim level
            lumiStepScript.RefreshNodeOff(ReadNode);
        }
            , FeatureSet.LumiStep.Scenes);
    }
    #endregion Device Read
    #region Device Write
    /// <summary>
    /// Writes the enabled parameter to device
    /// </summary>
    public override void WriteEnabled()
    {
        //If the current model allows setting of the enabled parameter
        if (CurrentModel.HasEnabled)
        {
            DynadimScheduler lumiStepScript = (DynadimScheduler)Script;
            //Execute the read write function for doing tasks before and after writing the required parameter
            //In this feature, there are no steps to be done before or after the write
            ExecuteReadWriteFunction(
                () =>
                {
                    lumiStepScript.RefreshNodeEnabled(CurrentModel.FeatureEnabled, WriteNode);
                },
                FeatureSet.LumiStep.Enabled
            );
        }
    }
    /// <summary>
    /// Writes the configuration parameters to device
    /// </summary>
    public override void WriteConfiguration()
    {
        // The period and level are always written together in one call, using the Scenes key to
        // match the read.
        DynadimScheduler lumiStepScript = (DynadimScheduler)Script;
        ExecuteReadWriteFunction(() =>
        {
            //Write the dim period and dim level
            lumiStepScript.ResetDimSchedule(CurrentModel.DimPeriod.Value, CurrentModel.DimLevel.Value, WriteNode);
        }
            , FeatureSet.LumiStep.Scenes);


    }
    #endregion Device Reonly
    #region Helper Methods
    /// <summary>
    /// Handle feature data received from device layer asynchronously. In case of normal node this function will not be called
    /// </summary>
    /// <param name="featureName">Unique name oof the feature</param>
    public override void HandleFeatureDataReceived(string featureName)
    {
        //Get the required data table
        DataTable data = Script.GetData(featureName);
        //If it is the enabled data
        if (featureName == FeatureSet.LumiStep.Enabled)
        {
            // Device data updates the temporary model, not the live one.
            ReadEnabledDataTable(data, TempCurrentModel);
        }
        //If the configuration is changed from the device
        else if (featureName == (FeatureSet.LumiStep.Scenes))
        {
            ReadConfigurationDataTable(data, TempCurrentModel);
        }
    }

    /// <summary>
    /// Alters enabled parameter in the model as per the data
    /// </summary>
    /// <param name="data">Data received</param>
    /// <param name="model">Model to change</param>
    private void ReadEnabledDataTable(DataTable data, FeatureViewModel model)
    {
        // Input that lacks the column or does not have exactly one row is ignored, and the model's
        // enabled value stays as it was.
        if (data.Columns.Contains(FeatureSet.LumiStep.Enabled)
            && (data.Rows.Count == 1))
        {
            model.FeatureEnabled = (Boolean)(data.Rows[(int)FeatureItem.First][FeatureSet.LumiStep.Enabled]);
        }
    }
    /// <summary>
    /// Alters parameters that are part of the load responsibilities in the model as per the data
    /// </summary>
    /// <param name="data">Data received</param>
    /// <param name="model">Model to change</param>
    private void ReadConfigurationDataTable(DataTable data, LumiStepViewModelData model)
    {
        var readSucceeded = true;

        // An empty table resets both values to 0; readSucceeded stays true, so an empty read is
        // not reported as an error.
        if ((int)FeatureItem.First < data.Rows.Count)
        {
            model.DimPeriod.Value = (int)data.Rows[(int)FeatureItem.First][FeatureSet.LumiStep.DimPeriod];
            model.DimLevel.Value = (int)data.Rows[(int)FeatureItem.First][FeatureSet.LumiStep.DimLevel];
            // The success flag is the script's third column, named "1".
            readSucceeded = (bool)data.Rows[(int)FeatureItem.First]["1"];
        }
        else
        {
            model.DimPeriod.Value = 0;
            model.DimLevel.Value = 0;
        }
        // The flag is overwritten on every read, so a later successful read clears an earlier
        // failure.
        RecoverableErrorDetectedDuringRead = (readSucceeded == false) ? true : false;
    }
    #endregion Helper Methods
    #endregion Methods
}
