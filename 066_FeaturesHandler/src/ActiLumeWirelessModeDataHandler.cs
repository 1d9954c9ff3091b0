/*
 * Converts ActiLume wireless mode settings between the view model and table-based FeatureData for
 * saving and loading files, and queues device reads and writes through the feature script. Saved
 * data holds two items: a one-row general table and a group table with one row per group. Loading
 * first converts the incoming data to the model's feature version, then fills a clone of the
 * model, validates it and returns it. Device reads fill TempModel, one item name at a time as the
 * script reports data. An infinite prolong time is carried as 255 in both directions, and
 * retention time is carried only when the model has it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FeaturesHandler.Scripts.ActiLume;
using FeaturesHandler.ViewModel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FeaturesHandler.Scripts;
using DataRowExtensions = System.Data.DataRowExtensions;

internal class ActiLumeWirelessModeDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Value that stands in for an infinite prolong time in tables and script data. When
    /// ProlongTimeInfinite is true it replaces ProlongTimer on the way out, and reading it back
    /// sets the infinite flag and zeroes the timer.
    /// </summary>
    private const int PROLONG_TIME_INFINITE_VALUE = 255;

    public ActiLumeWirelessModeDataHandler(ActiLumeWirelessModeViewModel viewModel) : base(viewModel, Utility.FeatureSet.ActiLumeWirelessMode) { }

    /// <summary>
    /// Typed view of the base model; the cast throws InvalidCastException if the base holds another
    /// model type.
    /// </summary>
    private ActiLumeWirelessModeViewModelData Model
    {
        get { return (ActiLumeWirelessModeViewModelData) base.Model; }
    }

    /// <summary>
    /// Typed view of the base TempModel, which receives values read from the device in
    /// HandleFeatureDataReceived.
    /// </summary>
    private ActiLumeWirelessModeViewModelData TempModel
    {
        get { return (ActiLumeWirelessModeViewModelData) base.TempModel; }
    }

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // An invalid model is reported, and the FeatureData goes back without the general or group
        // items built below.
        if (!Model.IsValid)
        {
            string message = FeatureHandlerStrings.invalidDataForSave;
            string logMessage = null;
            InvokeErrorMessage(message, logMessage);
            return data;
        }

        FeatureItemData generalData = new FeatureItemData
        {
            ItemName = Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues,               
            FeatureData = new DataTable(Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues)
        };
        generalData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.HoldTimer,
            typeof(int));
        generalData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.ProlongTimer, typeof (int));
        generalData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.ProlongTimeBackgroundLevel,
            typeof(int));
        generalData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.LightStatusOnPowerUp,
            typeof(int));
        generalData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.CalibratedSetpoint,
            typeof(int));
        // Column order must match the order of values passed to Rows.Add. Retention time is added
        // as the last column so its value comes last. For example, hold 30 with an infinite
        // prolong time gives a row starting 30, 255.
        if (Model.HasRetentionTime)
        {
            generalData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.RetentionTime,
                typeof(int));
            generalData.FeatureData.Rows.Add(Model.HoldTimer.Value,
                Model.ProlongTimeInfinite.Value ? PROLONG_TIME_INFINITE_VALUE : Model.ProlongTimer.Value,
                Model.ProlongTimeBackgroundLevel.Value, Model.LightStatus.Value, Model.CalibratedSetpoint.Value, Model.RetentionTime.Value);
        }
        else
        {
            generalData.FeatureData.Rows.Add(Model.HoldTimer.Value,
                Model.ProlongTimeInfinite.Value ? PROLONG_TIME_INFINITE_VALUE : Model.ProlongTimer.Value,
                Model.ProlongTimeBackgroundLevel.Value, Model.LightStatus.Value, Model.CalibratedSetpoint.Value);
        }            

        data.ItemData.Add(generalData.ItemName, generalData);

        FeatureItemData groupData;

        // One column, one row per group in model order; ReceiveGroupData reads the rows back by
        // index, so the order must be kept.
        groupData = new FeatureItemData
        {
            ItemName = Utility.FeatureSet.ActiLumeWirelessMode.GroupValues,
            FeatureData = new DataTable()
        };
        groupData.FeatureData.Columns.Add(Utility.FeatureSet.ActiLumeWirelessMode.GroupOccupancyMode, typeof(int));
        foreach (FeaturesHandler.ViewModel.ActiLumeWirelessModeGroupData group in Model.GroupData.Parameters)
        {
            groupData.FeatureData.Rows.Add(group.OccupancyMode.Value);
        }
        data.ItemData.Add(groupData.ItemName, groupData);

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        int featureVersion = Model.FeatureVersion;

        // The data is brought to this model's feature version before its items are read. A
        // conversion that throws, or one that is not possible, is reported and null is returned.
        if (FeatureConversionFactory.IsConversionPossible(data, featureVersion))
        {
            List<string> missingElements = new List<string>();
            try
            {
                FeatureConversionFactory.ConvertFeatureData(data, featureVersion, missingElements, true);
            }
            catch (Exception)
            {
                string message = string.Format(DataHandlerStrings.LocalizedText10, data.FeatureId);
                string logMessage = null;
                InvokeErrorMessage(message, logMessage);
                return null;
            }                    
        }
        else
        {
            string message = string.Format(DataHandlerStrings.LoadFeatureErrorFormat, data.FeatureId, data.FeatureVersion);
            string logMessage = null;
            InvokeErrorMessage(message, logMessage);
            return null;
        }

        // Both items are required; data lacking either is reported and nothing is loaded.
        if (!data.ItemData.ContainsKey(Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues) || !data.ItemData.ContainsKey(Utility.FeatureSet.ActiLumeWirelessMode.GroupValues))
        {
            string message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, base.FeatureId);
            string logMessage = null;
            InvokeErrorMessage(message, logMessage);
            return null;
        }

        // Filling a clone leaves Model unchanged; the caller gets the filled and validated copy.
        ActiLumeWirelessModeViewModelData currentVM = (ActiLumeWirelessModeViewModelData) Model.Clone();
        FeatureItemData generalData = data.ItemData[Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues];
        FeatureItemData groupData = data.ItemData[Utility.FeatureSet.ActiLumeWirelessMode.GroupValues];
        PrepareViewModelForReceivingData(generalData.FeatureData, currentVM);
        ReceiveGroupData(groupData.FeatureData, currentVM);
        currentVM.Validate();
        return currentVM;
    }

    /// <summary>
    /// Queues two reads, one for each item name; HandleFeatureDataReceived branches on these same
    /// two names.
    /// </summary>
    public override void ReadConfiguration()
    {
        ActiLumeWirelessModeFeature modeScript = (ActiLumeWirelessModeFeature) Script;
        ExecuteReadWriteFunction(() => modeScript.QueueModeSettingsRead(Model.Mode, ReadNode), Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues);
        ExecuteReadWriteFunction(() => modeScript.QueueChannelSettingsRead(Model.Mode, ReadNode), Utility.FeatureSet.ActiLumeWirelessMode.GroupValues);
    }

    public override void WriteConfiguration()
    {
        ActiLumeWirelessModeFeature modeScript = (ActiLumeWirelessModeFeature) Script;
        // The collect methods run inside the lambdas, so the values are taken from Model when
        // ExecuteReadWriteFunction invokes them.
        ExecuteReadWriteFunction(() => modeScript.ValidateAndQueueGeneralData(
            Collect_ActiLumeWirelessMode_General_Data(), Model.Mode, WriteNode), Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues);
        ExecuteReadWriteFunction(() => modeScript.ValidateAndQueueGroupData(
            Collect_ActiLumeWirelessMode_Group_Data(), Model.Mode, WriteNode), Utility.FeatureSet.ActiLumeWirelessMode.GroupValues);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // The table is fetched before the name is checked; names other than the general or group
        // item are ignored.
        DataTable generalData = Script.GetData(featureName);
        if (featureName == Utility.FeatureSet.ActiLumeWirelessMode.GeneralValues)
        {
            PrepareViewModelForReceivingData(generalData, TempModel);
        }
        else if (featureName == Utility.FeatureSet.ActiLumeWirelessMode.GroupValues)
        {
            ReceiveGroupData(generalData, TempModel);
        }
    }

    /// <summary>
    /// Reads only the first row, so an empty table throws from Rows[0]. Field&lt;int&gt; throws on
    /// a null cell or a missing column.
    /// </summary>
    private void PrepareViewModelForReceivingData(DataTable data, ActiLumeWirelessModeViewModelData model)
    {
        Parameter<int> hold;
        int holdTime = DataRowExtensions.Field<int>(data.Rows[0], Utility.FeatureSet.ActiLumeWirelessMode.HoldTimer);
        hold = model.HoldTimer;
        hold.Value = holdTime;

        int prolongTimer = DataRowExtensions.Field<int>(data.Rows[0], Utility.FeatureSet.ActiLumeWirelessMode.ProlongTimer);
        // Example: 255 sets the timer to 0 and the infinite flag to true, while 40 sets the timer
        // to 40 and clears the flag. The flag is written in both branches, so an earlier state
        // never lingers.
        if (prolongTimer == PROLONG_TIME_INFINITE_VALUE)
        {
            model.ProlongTimer.Value = 0;
            Parameter<bool> prolongInfinite;
            prolongInfinite = model.ProlongTimeInfinite;
            prolongInfinite.Value = true;
        }
        else
        {
            Parameter<int> prolongTime;
            prolongTime = model.ProlongTimer;
            prolongTime.Value = prolongTimer;
            model.ProlongTimeInfinite.Value = false;
        }
        model.ProlongTimeBackgroundLevel.Value = DataRowExtensions.Field<int>(data.Rows[0], Utility.FeatureSet.ActiLumeWirelessMode.ProlongTimeBackgroundLevel);
        model.LightStatus.Value = DataRowExtensions.Field<int>(data.Rows[0], Utility.FeatureSet.ActiLumeWirelessMode.LightStatusOnPowerUp);
        model.CalibratedSetpoint.Value = DataRowExtensions.Field<int>(data.Rows[0], Utility.FeatureSet.ActiLumeWirelessMode.CalibratedSetpoint);
        // The retention column is read only when the model has retention time, matching the
        // columns GetFeatureData writes.
        if (model.HasRetentionTime)
        {
            model.RetentionTime.Value = DataRowExtensions.Field<int>(data.Rows[0], Utility.FeatureSet.ActiLumeWirelessMode.RetentionTime);
        }
    }

    /// <summary>
    /// Builds the script-side general record with the same values and the same 255 substitution as
    /// the saved general row.
    /// </summary>
    private ActiLumeWirelessModeGeneralData Collect_ActiLumeWirelessMode_General_Data()
    {
        ActiLumeWirelessModeGeneralData actiLumeWirelessModeGeneralData = new ActiLumeWirelessModeGeneralData
        {
            HoldTimer = Model.HoldTimer.Value,
            ProlongTimer = Model.ProlongTimeInfinite.Value ? PROLONG_TIME_INFINITE_VALUE : Model.ProlongTimer.Value,
            ProlongTimeBackgroundLevel = Model.ProlongTimeBackgroundLevel.Value,
            LightStatusOnPowerUp = Model.LightStatus.Value,
            CalibratedSetpoint = Model.CalibratedSetpoint.Value
        };
        // RetentionTime is set only when the model has retention time. Otherwise it keeps its
        // default.
        if (Model.HasRetentionTime)
        {
            actiLumeWirelessModeGeneralData.RetentionTime = Model.RetentionTime.Value;
        }            
        return actiLumeWirelessModeGeneralData;
    }

    /// <summary>
    /// Maps each view-model group to a script group record, keeping the group order.
    /// </summary>
    private List<FeaturesHandler.Scripts.ActiLume.ActiLumeWirelessModeGroupData> Collect_ActiLumeWirelessMode_Group_Data()
    {
        List<FeaturesHandler.Scripts.ActiLume.ActiLumeWirelessModeGroupData> list = new List<FeaturesHandler.Scripts.ActiLume.ActiLumeWirelessModeGroupData>();
        foreach (FeaturesHandler.ViewModel.ActiLumeWirelessModeGroupData data in Model.GroupData.Parameters)
        {
            FeaturesHandler.Scripts.ActiLume.ActiLumeWirelessModeGroupData groupData = new FeaturesHandler.Scripts.ActiLume.ActiLumeWirelessModeGroupData();
            groupData.OccupancyMode = data.OccupancyMode.Value;
            list.Add(groupData);
        }
        return list;
    }

    /// <summary>
    /// Copies each row's occupancy mode into the model group at the same index; groups beyond the
    /// table's row count keep their current values.
    /// </summary>
    private void ReceiveGroupData(DataTable groupData, ActiLumeWirelessModeViewModelData model)
    {
        int i = 0;
        while(i < groupData.Rows.Count)
        {
            Parameter<int> occupancyMode = model.GroupData.Parameters[i].OccupancyMode;
            int occupancyModeValue = DataRowExtensions.Field<int>(groupData.Rows[i], Utility.FeatureSet.ActiLumeWirelessMode.GroupOccupancyMode);
            occupancyMode.Value = occupancyModeValue;
            i = i + 1;
        }
    }
}
