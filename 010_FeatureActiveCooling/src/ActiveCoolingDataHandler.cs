using System;
using System.Data;

using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;

using FeatureActiveCooling;

using Utility;

using CommLayer;

/// <summary>
/// DataHandler for Active Cooling feature, this is written to communicate between the View/ViewModel and Echelon.
/// 
/// Following methods are inherited from DataHandlerBase and must to be overridden:
/// 
///   public override void ReadConfiguration();
///   public override void WriteConfiguration();
///   public override void HandleFeatureDataReceived(string featureName);
/// 
/// Following methods are inherited from DataHandlerBase and are available for use:
/// 
///   public void ExecuteReadWriteFunction(Action readwritefnc, string readKey, bool initdevicesOnWriteDisconnected = false);
///   public void ExecuteReadWriteFunction(Action readwritefnc, string[] readKeys, bool initdevicesOnWriteDisconnected = false);
/// 
/// Following IFileDataHandler methods are implemented in here:
/// 
///   public bool IsDataValidForSaving();
///   public FeatureData GetFeatureData(bool allowSaving);
///   public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
/// </summary>
internal class ActiveCoolingDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Private members

    // Declare the file name strings once, then reuse the strings as much as possible instead of hard-coding them
    private const string FAN_MIN_LEVEL = "FanMinLevel";
    private const string FAN_START_LEVEL = "FanStartLevel";
    private const string FAN_MAX_LEVEL = "FanMaxLevel";

    private const string FAN_START_TEMPERATURE = "FanStartTemperature";
    private const string FAN_MAX_TEMPERATURE = "FanMaxTemperature";

    #endregion

    #region Construction

    public ActiveCoolingDataHandler(ActiveCoolingViewModel model) : base(model, FeatureSet.ActiveCooling)
    { }

    #endregion

    #region Properties

    /// <summary>
    /// Model holds the saved configuration written to files and the device, while TempModel
    /// receives values as they are read from the device.
    /// </summary>
    private ActiveCoolingViewModelData ModelData => (ActiveCoolingViewModelData)Model;
    private ActiveCoolingViewModelData TempModelData => (ActiveCoolingViewModelData)TempModel;

    #endregion

    #region IFileDataHandler members

    public bool IsDataValidForSaving()
    {
        // The model is valid
        return Model.IsValid;
    }

    /// <summary>
    /// When the model is invalid, the returned FeatureData has no items, and SetFeatureData will
    /// reject it later since all three items are required.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // Note: This function is supposed to always return the current saved configuration (without any user modifications)

        // Instantiate the feature data using the feature name
        // Note: The 'FeatureId' property is mandatory for the data to be saved!
        // Note: The 'FeatureVersion' property is optional. The 0 default value indicates latest version of a feature.
        FeatureData featuredata = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // Map the model data onto the feature data
        if (Model.IsValid)
        {
            // Fill out the data table with values
            var valuesTable = CreateValuesTable();
            FillValuesTable(valuesTable);

            var betaTable = CreateBetaTable();
            FillBetaTable(betaTable);

            var resistanceTable = CreateResistanceTable();
            FillResistanceTable(resistanceTable);

            // Each table is stored under its FeatureSet key, and SetFeatureData looks items up by
            // the same keys, so those keys must not change without keeping older files loadable.
            var valuesItem = new FeatureItemData
            {
                ItemName = FeatureSet.ActiveCooling.Values,
                FeatureData = valuesTable
            };
            // Dictionary Add throws on a duplicate key, so the three ItemName values must stay
            // distinct.
            featuredata.ItemData.Add(valuesItem.ItemName, valuesItem);

            var betaItem = new FeatureItemData
            {
                ItemName = FeatureSet.ActiveCooling.Beta,
                FeatureData = betaTable
            };
            featuredata.ItemData.Add(betaItem.ItemName, betaItem);

            var resistanceItem = new FeatureItemData
            {
                ItemName = FeatureSet.ActiveCooling.Resistance,
                FeatureData = resistanceTable
            };
            featuredata.ItemData.Add(resistanceItem.ItemName, resistanceItem);
        }
        else
        {
            // Show a popup that we are unable to save now
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(message);
            return featuredata;
        }
        return featuredata;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Map the feature data onto the model data
        // Note: The parameter 'allowLoadingEnabled' is set when loading files to indicate that the feature's
        //       'Enabled' flag can be set without the SetCurrentDevice saying so.
        // Note: The parameter 'allowLoadingConfiguration' is not used in this context!

        // Verify we've got all items, quit on missing items
        if (!data.ItemData.ContainsKey(FeatureSet.ActiveCooling.Values))
            return null;
        if (!data.ItemData.ContainsKey(FeatureSet.ActiveCooling.Resistance))
            return null;
        if (!data.ItemData.ContainsKey(FeatureSet.ActiveCooling.Beta))
            return null;

        // IMPORTANT: Clone() the model data before writing to it
        var model = (ActiveCoolingViewModelData)ModelData.Clone();

        var valuesItem = data.ItemData[FeatureSet.ActiveCooling.Values];
        // Only the first row is read and each cell is cast straight to int, so a file with an
        // empty table or a column of another type throws here instead of returning null like the
        // missing-item checks above.
        model.Schedule.FanStartLevel.Value = (int)valuesItem.FeatureData.Rows[0][FAN_START_LEVEL];
        model.Schedule.FanMinLevel.Value = (int)valuesItem.FeatureData.Rows[0][FAN_MIN_LEVEL];
        model.Schedule.FanMaxLevel.Value = (int)valuesItem.FeatureData.Rows[0][FAN_MAX_LEVEL];

        // Temperatures are stored in the file columns named without the R prefix but go back into
        // the R-prefixed schedule fields, matching what FillValuesTable reads.
        model.Schedule.RFanStartTemperature.Value = (int)valuesItem.FeatureData.Rows[0][FAN_START_TEMPERATURE];
        model.Schedule.RFanMaxTemperature.Value = (int)valuesItem.FeatureData.Rows[0][FAN_MAX_TEMPERATURE];

        var betaItem = data.ItemData[FeatureSet.ActiveCooling.Beta];
        // The beta and resistance tables use their FeatureSet key as both item name and column
        // name, as set up in CreateBetaTable and CreateResistanceTable.
        model.BetaValue.Value = (int)betaItem.FeatureData.Rows[0][FeatureSet.ActiveCooling.Beta];

        var resistanceItem = data.ItemData[FeatureSet.ActiveCooling.Resistance];
        model.ResistanceValue.Value = (int)resistanceItem.FeatureData.Rows[0][FeatureSet.ActiveCooling.Resistance];

        // Send the result back
        model.Validate();
        // The clone is returned validated but not applied; the caller decides whether to use it,
        // and ModelData itself is never changed here.
        return model;
    }

    #endregion

    #region Device read/write functions

    public override void ReadConfiguration()
    {
        // Whenever the user has requested to be shown a device configuration page for this feature, ReadConfiguration() is run first.
        // Use Script member for reading data from the device.
        // That member is a DataAccess instance containing the latest data downloaded from the device.
        //
        // Use Device member for if you need to send Echelon Service Messages to the device.
        //
        // Use ExecuteReadWriteFunction() to ensure reading is done one read key at a time, in a sequential order.
        // HOWEVER! The script-proxy instance has built in locking, so that any script function
        // can be called directly without queuing them in the ExecuteReadWriteFunciton() function.

        // Tip: if there's LARGE MEMORY AMOUNTS to be read, it's best to read many items in one go.
        //      The ExecuteReadWriteFunction() method has an overload to accommodate for reading many keys at a time.

        // NOTE: It is generally speaking not a good idea to read in inner blocks, nested lambda blocks etc.
        // The reason for this is our threading model being used.
        // Be aware of what goes on in code blocks that are referenced in a lambda parameter.
        // NEVER use incomintg branch data, as some other thread might have changed data previously

        var activeCoolingScript = (ActiveCoolingFeatureScript)Script;

        // Beta and resistance are read here, but WriteConfiguration never sends them back to the
        // device; they only travel to and from files.
        ExecuteReadWriteFunction(()=>
        {
            // ReadNode is handed over as the callback; results come back through
            // HandleFeatureDataReceived with the matching read key.
            activeCoolingScript.ReloadBeta(ReadNode);
        }, FeatureSet.ActiveCooling.Beta);

        ExecuteReadWriteFunction(() =>
        {
            activeCoolingScript.ReloadResistance(ReadNode);
        }, FeatureSet.ActiveCooling.Resistance);

        ExecuteReadWriteFunction(()=>
        {
            activeCoolingScript.ReloadStartPoint(ReadNode);
        }, FeatureSet.ActiveCooling.StartPoint);

        ExecuteReadWriteFunction(() =>
        {
            activeCoolingScript.ReloadMaxPoint(ReadNode);
        }, FeatureSet.ActiveCooling.MaxPoint);

        ExecuteReadWriteFunction(() =>
        {
            activeCoolingScript.ReloadMinLevel(ReadNode);
        }, FeatureSet.ActiveCooling.MinLevel);
    }

    public override void WriteConfiguration()
    {
        // Whenever one of the Write/Save button is clicked on a page belonging to this feature, WriteConfiguration() is run first.
        // Use 'TempModel' and 'Model' properties to send data to the device.
        // In this case they refer to the ActiveCoolingViewModelData instance from ActiveCooling feature instead of the usual Device data model class.
        //
        // Use ExecuteReadWriteFunction() to ensure writing is done one write key at a time, in a sequential order.
        // HOWEVER! The script-proxy instance has built in locking, so that any script function
        // can be called directly without queuing them in the ExecuteReadWriteFunciton() function.

        // Tip: if there's LARGE MEMORY AMOUNTS to be written, it's best to write many items in one go.
        //      The ExecuteReadWriteFunction() method has an overload to accommodate for writing many keys at a time.

        var activeCoolingScript = (ActiveCoolingFeatureScript)Script;

        // The values are copied into locals before queuing, so each write lambda sends the values
        // as they were when WriteConfiguration ran, not whatever the model holds when the lambda
        // executes.
        var fanStartLevel = ModelData.Schedule.FanStartLevel.Value;
        var fanMinLevel = ModelData.Schedule.FanMinLevel.Value;
        var fanMaxLevel = ModelData.Schedule.FanMaxLevel.Value;
        var fanRStartTemp = ModelData.Schedule.RFanStartTemperature.Value;
        var fanRMaxTemp = ModelData.Schedule.RFanMaxTemperature.Value;

        // Start and max points each pair a temperature with a fan level and go to the device
        // together under one key; the min level has no temperature and is written on its own key.
        ExecuteReadWriteFunction(() =>
        {
            activeCoolingScript.ScheduleStartPoint(fanRStartTemp, fanStartLevel, WriteNode);
        }, FeatureSet.ActiveCooling.StartPoint);

        ExecuteReadWriteFunction(() =>
        {
            activeCoolingScript.ScheduleMaxPoint(fanRMaxTemp, fanMaxLevel, WriteNode);
        }, FeatureSet.ActiveCooling.MaxPoint);

        ExecuteReadWriteFunction(() =>
        {
            activeCoolingScript.ScheduleMinLevel(fanMinLevel, WriteNode);
        }, FeatureSet.ActiveCooling.MinLevel);
    }

    // Note: We do not override the InitializeScript() or AddScriptKeys() methods - there's no need to
    // read the Active Cooling feature data anywhere else than when precisely the user has requested to do so on our feature page.

    #endregion

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Getting data from Data Access
        var temp = Script.GetData(featureName);

        // Each read key lands here separately, and each branch updates only the TempModelData
        // fields that belong to that key, leaving the others as they are.
        if (featureName == FeatureSet.ActiveCooling.StartPoint)
        {
            // Start and max point data share the FanLevel and FanTemp column names; which fields
            // they fill depends only on the feature name checked above.
            TempModelData.Schedule.FanStartLevel.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanLevel);
            TempModelData.Schedule.RFanStartTemperature.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanTemp);
            return;
        }
        else if (featureName == FeatureSet.ActiveCooling.MaxPoint)
        {
            TempModelData.Schedule.FanMaxLevel.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanLevel);
            TempModelData.Schedule.RFanMaxTemperature.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanTemp);
            return;
        }
        else if (featureName == FeatureSet.ActiveCooling.MinLevel)
        {
            // The min level row uses the MinLevel key itself as its column name, unlike the start
            // and max points.
            TempModelData.Schedule.FanMinLevel.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.MinLevel);
            return;
        }
        else if (featureName == FeatureSet.ActiveCooling.Beta)
        {
            TempModelData.BetaValue.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.Beta);
            return;
        }
        else if (featureName == FeatureSet.ActiveCooling.Resistance)
        {
            TempModelData.ResistanceValue.Value = temp.Rows[0].Field<int>(FeatureSet.ActiveCooling.Resistance);
            return;
        }
    }

    private DataTable CreateValuesTable()
    {
        // Prepare the data table
        var temptable = new DataTable();
        // Rows.Add in FillValuesTable passes values by position, so this column order (min, start,
        // max level, start, max temperature) must match the argument order there; reordering
        // either side silently swaps values in saved files.
        temptable.Columns.Add(FAN_MIN_LEVEL, typeof(Int32));
        temptable.Columns.Add(FAN_START_LEVEL, typeof(Int32));
        temptable.Columns.Add(FAN_MAX_LEVEL, typeof(Int32));
        temptable.Columns.Add(FAN_START_TEMPERATURE, typeof(Int32));
        temptable.Columns.Add(FAN_MAX_TEMPERATURE, typeof(Int32));
        return temptable;
    }

    private DataTable CreateBetaTable()
    {
        var table = new DataTable();
        table.Columns.Add(FeatureSet.ActiveCooling.Beta, typeof(Int32));
        return table;
    }

    private DataTable CreateResistanceTable()
    {
        var table = new DataTable();
        table.Columns.Add(FeatureSet.ActiveCooling.Resistance, typeof(Int32));
        return table;
    }

    // Fill the data of feature Active Cooling, to be written to the file
    private void FillValuesTable(DataTable table)
    {
        // Model is cast to the view model here, while the ModelData property casts it to
        // ActiveCoolingViewModelData; both casts must succeed for saving to work.
        var model = (ActiveCoolingViewModel)Model;

        var fanStartLevel = model.Schedule.FanStartLevel.Value;
        var fanMinLevel = model.Schedule.FanMinLevel.Value;
        var fanMaxLevel = model.Schedule.FanMaxLevel.Value;
        var fanStartTemp = model.Schedule.RFanStartTemperature.Value;
        var fanMaxTemp = model.Schedule.RFanMaxTemperature.Value;

        // Add the row of values.
        table.Rows.Add(
            fanMinLevel,
            fanStartLevel,
            fanMaxLevel,
            fanStartTemp,
            fanMaxTemp
        );
    }

    /// <summary>
    /// Holds exactly one row with a single beta value.
    /// </summary>
    private void FillBetaTable(DataTable beta)
    {
        var model = (ActiveCoolingViewModel)Model;

        beta.Rows.Add(
            model.BetaValue.Value
        );
    }

    /// <summary>
    /// Holds exactly one row with a single resistance value.
    /// </summary>
    private void FillResistanceTable(DataTable resistance)
    {
        var model = (ActiveCoolingViewModel)Model;

        resistance.Rows.Add(
            model.ResistanceValue.Value
        );
    }
}
