/*
 * Moves the dynadimmer settings between the view model, file data and the device. GetFeatureData
 * turns Model into named DataTables for export. SetFeatureData checks and converts imported
 * tables, then writes them into a clone of Model and returns that clone. The Read and Write
 * methods queue script operations through ExecuteReadWriteFunction, each tagged with an item name.
 * HandleFeatureDataReceived takes each result under that name and stores it in TempModel. A change
 * to the demo power level is sent straight to the device page being written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureDynadimmer;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

/// <summary>
/// Data handler class for the dynadimmer feature.
/// </summary>
internal class DynadimmerDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Hard cast, so the handler throws InvalidCastException if the base model is of another type.
    /// </summary>
    private DynadimmerViewModelData Model => (DynadimmerViewModelData)base.Model;

    /// <summary>
    /// TempModel receives the device values in HandleFeatureDataReceived, while Model supplies the
    /// values for writing and export.
    /// </summary>
    private DynadimmerViewModelData TempModel => (DynadimmerViewModelData)base.TempModel;

    /// <summary>
    /// Constructor of class <see cref="DynadimmerDataHandler"/>.
    /// </summary>
    /// <param name="viewModel">View model of the feature. The model attribute of the <see cref="FeatureViewModel"/> class instance has to be of type <see cref="DynadimmerViewModel"/>.</param>
    public DynadimmerDataHandler(DynadimmerViewModel viewModel) : base(viewModel, FeatureSet.Dynadim)
    {
        // Demo light level changes are forwarded to the device by DemoPowerLevelChangedHandler
        // while the feature is being written.
        viewModel.DemoPowerLevelChanged += DemoPowerLevelChangedHandler;
    }

    /// <summary>
    /// Checks, if the model is valid, so it can be exported to a file.
    /// </summary>
    /// <returns>True, if the model is valid for export.</returns>
    public bool IsDataValidForSaving() => Model.IsValid;

    /// <summary>
    /// Creates the output DataTable of the feature, using the given viewModel.
    /// </summary>
    /// <param name="allowSaving">If false, no data tables are added to the result.</param>
    /// <returns>DataTables to be exported.</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        // An invalid model still returns a FeatureData, but it holds only id, extension and
        // version and no item tables, and an error message is raised.
        if (Model.IsValid)
        {
            // When saving is not allowed, a valid model gives the same header-only result, with no
            // error message.
            if (!allowSaving)
            {
                return data;
            }

            // The Enabled table is only written for models with an enabled state, and
            // SetFeatureData demands it back from such models.
            if (Model.HasEnabled)
            {
                var enabledData = new DataTable(FeatureSet.Dynadim.Enabled);
                enabledData.Columns.Add(FeatureSet.Dynadim.Enabled, typeof(bool));
                enabledData.Rows.Add(Model.FeatureEnabled);
                var enabledItem = new FeatureItemData { ItemName = FeatureSet.Dynadim.Enabled, FeatureData = enabledData };
                data.ItemData.Add(enabledItem.ItemName, enabledItem);
            }

            // Write scenes
            DataTable sceneData = CreateSceneTable(Model);
            // The Scenes table has one row per schedule entry, built by CreateSceneTable.
            var sceneItem = new FeatureItemData { ItemName = FeatureSet.Dynadim.Scenes, FeatureData = sceneData };
            data.ItemData.Add(sceneItem.ItemName, sceneItem);

            // Write Timebased
            DataTable timeBasedData = new DataTable(FeatureSet.Dynadim.TimeBased);
            timeBasedData.Columns.Add(FeatureSet.Dynadim.TimeBased, typeof(bool));
            // The TimeBased flag is checked on import against the model's TimeBasedType in
            // IsConfigurationInvalid.
            timeBasedData.Rows.Add(Model.TimeBased.Value);
            var timeBasedItem = new FeatureItemData { ItemName = FeatureSet.Dynadim.TimeBased, FeatureData = timeBasedData };
            data.ItemData.Add(timeBasedItem.ItemName, timeBasedItem);

            // Write Midnight line
            DataTable midnightLineData = new DataTable(FeatureSet.Dynadim.MidnightLine);
            midnightLineData.Columns.Add(FeatureSet.Dynadim.MidnightLine, typeof(int));
            midnightLineData.Rows.Add(Model.MidnightOffset.Value);
            var midnightLineItem = new FeatureItemData { ItemName = FeatureSet.Dynadim.MidnightLine, FeatureData = midnightLineData };
            data.ItemData.Add(midnightLineItem.ItemName, midnightLineItem);

            // Write Override
            if (Model.HasOverride)
            {
                // Override is optional on import and is applied only when both the model supports
                // it and the item is present.
                DataTable overrideData = new DataTable(FeatureSet.Dynadim.Override);
                overrideData.Columns.Add(FeatureSet.Dynadim.Override, typeof(bool));
                overrideData.Rows.Add(Model.OverrideEnabled.Value);
                var overrideItem = new FeatureItemData { ItemName = FeatureSet.Dynadim.Override, FeatureData = overrideData };
                data.ItemData.Add(overrideItem.ItemName, overrideItem);
            }
        }
        else
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
        }
        return data;
    }

    /// <summary>
    /// Reads feature data received from a file.
    /// </summary>
    /// <param name="data">Data to be read.</param>
    /// <returns>New view model, if the data is valid.</returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Conversion to Model.FeatureVersion happens before any item is looked up, so all later
        // checks see converted data.
        if (!CheckConversion(data, Model.FeatureVersion))
        {
            return null;
        }

        // TimeBased, Scenes and MidnightLine are mandatory; SetTempModel and
        // IsConfigurationInvalid index them without further checks.
        if (!data.ItemData.ContainsKey(FeatureSet.Dynadim.TimeBased) ||
            !data.ItemData.ContainsKey(FeatureSet.Dynadim.Scenes) ||
            !data.ItemData.ContainsKey(FeatureSet.Dynadim.MidnightLine))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return null;
        }
        
        // Enabled is required whenever the model has an enabled state, even when
        // allowLoadingEnabled is false.
        if (data.ItemData.ContainsKey(FeatureSet.Dynadim.Enabled) == false && Model.HasEnabled == true)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return null;
        }

        // Every loaded value goes into this clone, which is returned; on each failure path below
        // null is returned instead.
        var newModel = (DynadimmerViewModelData)Model.Clone();

        // The file is checked against the model's fixed limits before any value is copied into the
        // clone.
        if (IsConfigurationInvalid(data, newModel))
        {
            return null;
        }

        if (!LoadEnabled(allowLoadingEnabled, data, newModel))
        {
            return null;
        }

        // When configuration loading is not allowed, the clone keeps the values it was cloned
        // with.
        SetTempModel(allowLoadingConfiguration, data, newModel);

        // Derivation runs after all loaded values are set, and Validate runs last so its result
        // reflects them.
        newModel.InitTimeBasedValue();
        newModel.Validate();
        return newModel;
    }

    /// <summary>
    /// Reads the configuration from the device.
    /// </summary>
    public override void ReadConfiguration()
    {
        // Hard cast: a script of any other type throws here before anything is queued.
        var dynadimScript = (DynadimFeatureScript)Script;
        // Each read is tagged with an item name, and the result arrives in
        // HandleFeatureDataReceived under that same name.
        ExecuteReadWriteFunction(() => dynadimScript.QueueMinDimLevelReset(ReadNode), FeatureSet.Dynadim.MinDimLevel);
        ExecuteReadWriteFunction(() => dynadimScript.QueueMidnightLineReset(ReadNode), FeatureSet.Dynadim.MidnightLine);
        // The scene read is bounded by the model's MaxNumberOfScenes.
        ExecuteReadWriteFunction(() => dynadimScript.QueueSceneReset(ReadNode, Model.MaxNumberOfScenes), FeatureSet.Dynadim.Scenes);

        // TimeBased is read only for Sunset; for other types HandleFeatureDataReceived derives it
        // after the scenes arrive.
        if (Model.TimeBasedType == DynadimTimeBased.Sunset)
        {
            ExecuteReadWriteFunction(() => dynadimScript.QueueTimeBasedReset(ReadNode), FeatureSet.Dynadim.TimeBased);
        }

        if (Model.HasOverride)
        {
            // A model with override needs a script that implements OverrideFeature, otherwise the
            // read throws instead of skipping the item.
            var scriptV2 = Script as OverrideFeature;
            if (scriptV2 == null)
            {
                throw new InvalidCastException(string.Format(Strings.ResourceText10, typeof(OverrideFeature)));
            }
            ExecuteReadWriteFunction(() => scriptV2.ReadOverride(ReadNode), FeatureSet.Dynadim.Override);
        }
    }

    /// <summary>
    /// Reads the enabled state of the feature from the device.
    /// </summary>
    public override void ReadEnabled()
    {
        // If the feature has an enabled state and the script supports it
        if (Model.HasEnabled && Script is DynadimmerScheduleFeature scriptV1)
        {
            // If the script is not a DynadimmerScheduleFeature, the enabled state is silently not
            // read.
            ExecuteReadWriteFunction(() => scriptV1.QueueEnabledRead(ReadNode), FeatureSet.Dynadim.Enabled);
        }
    }

    /// <summary>
    /// Writes the configuration to the device.
    /// </summary>
    public override void WriteConfiguration()
    {
        var dynadimScript = (DynadimFeatureScript)Script;
        // Writes send midnight line, scenes, then the optional items; MinDimLevel is only read,
        // never written here.
        ExecuteReadWriteFunction(() => dynadimScript.QueueMidnightLine(Model.MidnightOffset.Value, WriteNode), FeatureSet.Dynadim.MidnightLine);
        // Scenes are converted with ToDynadimScript and capped by MaxNumberOfScenes.
        ExecuteReadWriteFunction(() => dynadimScript.ConfigureScenes(ToDynadimScript(Model), WriteNode, Model.MaxNumberOfScenes), FeatureSet.Dynadim.Scenes);

        if (Model.TimeBasedType == DynadimTimeBased.Sunset)
        {
            // Mirrors ReadConfiguration: TimeBased is sent only when the type is Sunset.
            ExecuteReadWriteFunction(() => dynadimScript.QueueTimeBased(Model.TimeBased.Value, WriteNode), FeatureSet.Dynadim.TimeBased);
        }

        if (Model.HasOverride)
        {
            var scriptV2 = Script as OverrideFeature;
            if (scriptV2 == null)
            {
                throw new InvalidCastException(string.Format(Strings.ResourceText10, typeof(OverrideFeature)));
            }
            ExecuteReadWriteFunction(() => scriptV2.WriteOverride(Model.OverrideEnabled.Value, WriteNode), FeatureSet.Dynadim.Override);
        }
    }
    
    /// <summary>
    /// Writes the enabled state of the feature to the device.
    /// </summary>
    public override void WriteEnabled()
    {
        // If the feature has an enabled state
        if (Model.HasEnabled)
        {
            // Unlike ReadEnabled, this is a hard cast and throws InvalidCastException when the
            // script is not a DynadimmerScheduleFeature.
            var dynadimScript = (DynadimmerScheduleFeature)Script;
            ExecuteReadWriteFunction(() => dynadimScript.QueueEnabledWrite(Model.FeatureEnabled, WriteNode), FeatureSet.Dynadim.Enabled);
        }
    }

    /// <summary>
    /// Event handler for receiving event about feature data read from the device.
    /// </summary>
    /// <param name="featureName">Name of the feature, which read its data.</param>
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Every branch below reads row 0 of the table the script holds for this item name.
        var tempData = Script.GetData(featureName);

        if (featureName == FeatureSet.Dynadim.Enabled)
        {
            TempModel.FeatureEnabled = (bool)tempData.Rows[0][FeatureSet.Dynadim.Enabled];
        }
        else if (featureName == FeatureSet.Dynadim.Scenes)
        {
            // The rename is made on a copy, so the table held by the script keeps its name.
            var data = tempData.Copy();
            data.TableName = FeatureSet.Dynadim.Scenes;
            TempModel.Schedule.Copy(CreateSchedule(data));
            // Rows flagged invalid are still copied into the schedule; the flag only records that
            // at least one scene row had Scenes_IsValid false.
            RecoverableErrorDetectedDuringRead = RecoverProblematicValuesFromScenes(data) == false; // Returns whether the data was valid.

            // For non-Sunset types TimeBased is never read from the device, so it is derived again
            // from the new scenes.
            if (Model.TimeBasedType != DynadimTimeBased.Sunset)
            {
                TempModel.InitTimeBasedValue();
            }

            // The scene count is optional and is only updated when the script holds a non-empty
            // NumberOfScenes table.
            var schedule = Script.GetData(FeatureSet.Dynadim.NumberOfScenes);
            if (schedule != null && schedule.Rows.Count > 0)
            {
                TempModel.NumberOfScenes = schedule.Rows[0].Field<int>(FeatureSet.Dynadim.NumberOfScenes);
            }
        }
        else if (featureName == FeatureSet.Dynadim.MinDimLevel)
        {
            TempModel.MinDimLevel.Value = tempData.Rows[0].Field<int>(FeatureSet.Dynadim.MinDimLevel);
        }
        else if (featureName == FeatureSet.Dynadim.MidnightLine)
        {
            TempModel.MidnightOffset.Value = tempData.Rows[0].Field<int>(FeatureSet.Dynadim.MidnightLine);
        }
        else if (featureName == FeatureSet.Dynadim.TimeBased)
        {
            // The value is derived again right away so that it matches the TimeBased flag just
            // read.
            TempModel.TimeBased.Value = tempData.Rows[0].Field<bool>(FeatureSet.Dynadim.TimeBased);
            TempModel.InitTimeBasedValue();
        }
        else if (featureName == FeatureSet.Dynadim.Override)
        {
            TempModel.OverrideEnabled.Value = tempData.Rows[0].Field<bool>(FeatureSet.Dynadim.Override);
        }
    }
    
    /// <summary>
    /// Returns false after raising the error when the data cannot be converted to targetVersion, or
    /// when the conversion throws. The error text names the unsupported version, or says the loaded
    /// data is not valid.
    /// </summary>
    private bool CheckConversion(FeatureData data, int targetVersion)
    {
        IFeatureConversion featureConversion = new FeatureConverter();
        if (featureConversion.ConversionPossible(data, targetVersion))
        {
            var errorMessages = new List<string>();

            try
            {
                featureConversion.ConvertData(data, targetVersion, errorMessages);
            }
            catch (Exception)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
                return false;
            }
        }
        else
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_UnsupportedDataVersion, FeatureId, data.FeatureVersion), null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false only when loading is allowed, the model has an enabled state and the Enabled
    /// item is missing; in every other case it leaves the clone alone and returns true.
    /// </summary>
    private bool LoadEnabled(bool allow, FeatureData data, DynadimmerViewModelData tempModel)
    {
        if (allow && Model.HasEnabled)
        {
            if (!data.ItemData.ContainsKey(FeatureSet.Dynadim.Enabled))
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
                return false;
            }

            var enabledItem = data.ItemData[FeatureSet.Dynadim.Enabled];
            tempModel.FeatureEnabled = (bool)enabledItem.FeatureData.Rows[0][FeatureSet.Dynadim.Enabled];
        }

        return true;
    }

    /// <summary>
    /// A TimeBased flag of true conflicts with type Off, and false conflicts with Sunrise; Sunset
    /// accepts both. A file with 9 scene rows is rejected when MaxNumberOfScenes is 8, while
    /// exactly 8 rows pass.
    /// </summary>
    private bool IsConfigurationInvalid(FeatureData data, DynadimmerViewModelData tempModel)
    {
        var timeBasedBool = (bool) data.ItemData[FeatureSet.Dynadim.TimeBased].FeatureData.Rows[0][FeatureSet.Dynadim.TimeBased];
        if ((timeBasedBool && tempModel.TimeBasedType == DynadimTimeBased.Off) ||
            (!timeBasedBool && tempModel.TimeBasedType == DynadimTimeBased.Sunrise))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return true;
        }

        if (data.ItemData[FeatureSet.Dynadim.Scenes].FeatureData.Rows.Count > tempModel.MaxNumberOfScenes)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Despite the name, the values go into the clone passed in as tempModel, not into TempModel.
    /// </summary>
    private void SetTempModel(bool allow, FeatureData data, DynadimmerViewModelData tempModel)
    {
        if (allow)
        {
            var timeBasedItem = data.ItemData[FeatureSet.Dynadim.TimeBased];
            tempModel.TimeBased.Value = (bool) timeBasedItem.FeatureData.Rows[0][FeatureSet.Dynadim.TimeBased];

            var schedule = CreateSchedule(data.ItemData[FeatureSet.Dynadim.Scenes].FeatureData);
            tempModel.Schedule.Copy(schedule);

            var midnightItem = data.ItemData[FeatureSet.Dynadim.MidnightLine];
            tempModel.MidnightOffset.Value = (int) midnightItem.FeatureData.Rows[0][FeatureSet.Dynadim.MidnightLine];
            
            // Without an Override item the clone keeps its existing override value.
            if (tempModel.HasOverride && data.ItemData.ContainsKey(FeatureSet.Dynadim.Override))
            {
                var overrideItem = data.ItemData[FeatureSet.Dynadim.Override];
                tempModel.OverrideEnabled.Value = (bool) overrideItem.FeatureData.Rows[0][FeatureSet.Dynadim.Override];
            }
        }
    }

    /// <summary>
    /// The read/write State is reset to its default before the level is sent.
    /// </summary>
    private void DemoPowerLevelChangedHandler(object sender, DemoEventArgs e)
    {
        State = default(ReadWriteStatus);
        // A null WriteNode makes this false, so nothing is sent when no write target is set.
        if (WriteNode?.Type == NetworkNode.NodeType.DevicePage)
        {
            ((DynadimFeatureScript)Script).QueueLightLevel((byte)Dali.LightLevelToArcPower(e.LightLevel), WriteNode);
        }
    }

    /// <summary>
    /// The columns are ordered hours, minutes, fade time and dim level, all int. Seconds are
    /// dropped: a scene at 22:30:15 with fade 5 and dim 60 becomes the row (22, 30, 5, 60).
    /// </summary>
    private DataTable CreateSceneTable(DynadimmerViewModelData model)
    {
        DataTable data = new DataTable(FeatureSet.Dynadim.Scenes);

        data.Columns.Add(FeatureSet.Dynadim.Scenes_Hrs, typeof(int));
        data.Columns.Add(FeatureSet.Dynadim.Scenes_Min, typeof(int));
        data.Columns.Add(FeatureSet.Dynadim.Scenes_FadeTime, typeof(int));
        data.Columns.Add(FeatureSet.Dynadim.Scenes_DimLevel, typeof(int));
        
        foreach (var scene in model.Schedule.Parameters)
        {
            data.Rows.Add(scene.Time.Value.Hour, scene.Time.Value.Minute, scene.FadeTime.Value, scene.DimLevel.Value);
        }

        return data;
    }
    
    /// <summary>
    /// The DynadimScriptScene constructor takes fade time, dim level, hour and minute, which is not
    /// the column order of the scene table.
    /// </summary>
    private List<DynadimScriptScene> ToDynadimScript(DynadimmerViewModelData model)
    {
        var dynadimScript = new List<DynadimScriptScene>();
        foreach (var scene in model.Schedule.Parameters)
        {
            dynadimScript.Add(new DynadimScriptScene(scene.FadeTime.Value, scene.DimLevel.Value, scene.Time.Value.Hour, scene.Time.Value.Minute));
        }
        return dynadimScript;
    }

    /// <summary>
    /// The view model's own Schedule container is cloned and emptied, so the result has the
    /// container's settings but holds only the rows from data.
    /// </summary>
    private ContainerParameter<DynadimScene> CreateSchedule(DataTable data)
    {
        DynadimScene item;
        var schedule = (ContainerParameter<DynadimScene>)((DynadimmerViewModel) base.Model).Schedule.Clone();
        schedule.Parameters.Clear();
        
        foreach (DataRow row in data.Rows)
        {
            item = new DynadimScene();
            try 
            { 
                // Only hour and minute matter; the date is fixed. An out-of-range value such as
                // hour 25, or a cell that is not an int, ends in the catch and yields 00:00.
                item.Time.Value = new DateTime(2000, 1, 1, (int) row[FeatureSet.Dynadim.Scenes_Hrs], (int) row[FeatureSet.Dynadim.Scenes_Min], 0); 
            } 
            catch (Exception) 
            { 
                item.Time.Value = new DateTime(2000, 1, 1, 00, 00, 00); 
            } 
            // These casts are not guarded, so a non-int dim level or fade time throws out of
            // CreateSchedule.
            item.DimLevel.Value = (int) row[FeatureSet.Dynadim.Scenes_DimLevel];
            item.FadeTime.Value = (int) row[FeatureSet.Dynadim.Scenes_FadeTime];
            schedule.Parameters.Add(item);
        }

        return schedule;
    }

    /// <summary>
    /// ANDs Scenes_IsValid over all rows, so an empty table counts as valid; the column must exist,
    /// and it is only read on the device-read path.
    /// </summary>
    private bool RecoverProblematicValuesFromScenes(DataTable table)
    {
        var isValid = true;
        foreach (DataRow sceneValue in table.Rows)
        {
            isValid &= (bool)sceneValue[FeatureSet.Dynadim.Scenes_IsValid];
        }
        return isValid;
    }
}
