/*
 * Moves the dynadimmer feature's settings between the view-model data and per-item DataTables, for
 * file save and load as well as for device reads and writes through the feature script.
 * GetFeatureData packs four items (scenes, time-based flag, midnight offset, override flag) from
 * the live model into tables keyed by item name. SetFeatureData unpacks those same four items into
 * a clone of the model and validates the clone. ReadConfiguration and WriteConfiguration queue one
 * script call per item. HandleFeatureDataReceived later fills the temporary model from the table
 * the script returns for each item name, while the constructor routes demo power-level changes to
 * a single light-level write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface;
using CommLayerInterface;
using NetworkLayout;
using FeatureDynadimmer;

internal class DynadimmerFileDataHandler : FeatureDataHandlerBase, IFileDataHandler
{

    /// <summary>
    /// Subscribing here routes every demo power-level change raised by this view model to
    /// SendDemoPowerLevel.
    /// </summary>
    public DynadimmerFileDataHandler(DynadimmerViewModel viewModel) : base(viewModel, FeatureSet.DynadimLed)
    {
        viewModel.DemoPowerLevelChanged += SendDemoPowerLevel;
    }

    #region Private Properties
    /// <summary>
    /// Typed view of the base Model; the cast throws if the base holds a different view-model data
    /// type.
    /// </summary>
    private DynadimmerViewModelData model
    {
        get
        {
            return (DynadimmerViewModelData)Model;
        }

    }

    /// <summary>
    /// Typed view of the base TempModel, which HandleFeatureDataReceived fills as device results
    /// arrive.
    /// </summary>
    private DynadimmerViewModelData tempModel
    {
        get
        {
            return (DynadimmerViewModelData)TempModel;
        }

    }
    #endregion

    #region Public Methods

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// When the model is invalid (an error is raised first) or allowSaving is false, the result
    /// carries only the id, extension and version; otherwise the four item tables are added under
    /// their item names.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (model.IsValid == false)
        {
            string dataIsInvalidErrorMsg = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(dataIsInvalidErrorMsg);
            return data;
        }
        // A disallowed save raises no message: the caller still gets the header-only data.
        if (allowSaving == false) return data;

        FeatureItemData scenes = new FeatureItemData();
        DataTable scenesData = GetScenesData(model.Schedule);
        scenes.FeatureData = scenesData;
        scenes.ItemName = FeatureSet.DynadimLed.Scenes;

        FeatureItemData timeBased = new FeatureItemData();
        DataTable timeBasedData = GetTimeBasedData();
        timeBased.FeatureData = timeBasedData;
        timeBased.ItemName = FeatureSet.DynadimLed.TimeBased;

        FeatureItemData midnightLine = new FeatureItemData();
        DataTable midnightLineData = GetMidnightLineData();
        midnightLine.FeatureData = midnightLineData;
        midnightLine.ItemName = FeatureSet.DynadimLed.MidnightLine;

        FeatureItemData overrideF = new FeatureItemData();
        DataTable overrideData = GetOverrideData();
        overrideF.FeatureData = overrideData;
        overrideF.ItemName = FeatureSet.DynadimLed.Override;

        data.ItemData.Add(FeatureSet.DynadimLed.Scenes, scenes);
        data.ItemData.Add(FeatureSet.DynadimLed.TimeBased, timeBased);
        data.ItemData.Add(FeatureSet.DynadimLed.MidnightLine, midnightLine);
        data.ItemData.Add(FeatureSet.DynadimLed.Override, overrideF);
        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {

        // All four items must be present; a file missing any of them is rejected with an error and
        // null before any model is touched.
        if (data.ItemData.ContainsKey(FeatureSet.DynadimLed.Override) == false ||
            data.ItemData.ContainsKey(FeatureSet.DynadimLed.TimeBased) == false ||
            data.ItemData.ContainsKey(FeatureSet.DynadimLed.Scenes) == false ||
            data.ItemData.ContainsKey(FeatureSet.DynadimLed.MidnightLine) == false)

        {
            var ErrorMsg = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(ErrorMsg);
            return null;
        }
        // Loading fills a clone, so the live Model is left unchanged and the caller receives the
        // validated clone. When allowLoadingConfiguration is false the clone comes back as copied,
        // apart from Validate; allowLoadingEnabled is not read here.
        var e = (DynadimmerViewModelData)Model.Clone();

        if (allowLoadingConfiguration)
        {
            GetMidnightLineData(data.ItemData[FeatureSet.DynadimLed.MidnightLine].FeatureData, e);
            GetScenesData(data.ItemData[FeatureSet.DynadimLed.Scenes].FeatureData, e);
            GetTimeBasedData(data.ItemData[FeatureSet.DynadimLed.TimeBased].FeatureData, e);
            GetOverrideData(data.ItemData[FeatureSet.DynadimLed.Override].FeatureData, e);
        }
        e.Validate();
        return e;
    }

    public override void ReadConfiguration()
    {

        // ReadConfiguration() will be invoked when the feature chossed 
        // This is the start of communication to make call to driver to execute the API
        // in thsi method we need to invoke each API individually in as Action<T> and parameter T
        // The name of the action must be externalized for multilingual settings, meanwhile
        // The name has to be recognized by abstract class to show the read acknowledgment 
        // to the feature repeater on the desired SI.
        var dynadimScript = (DynadimSceneFeature)Script;
        // Each call is queued under an item name, and HandleFeatureDataReceived uses that same
        // name to route the returned table. MinDimLevel is queued for reading but is neither
        // written nor saved to file.
        ExecuteReadWriteFunction(() => dynadimScript.QueueMinDimLevelReset(ReadNode), FeatureSet.DynadimLed.MinDimLevel);
        ExecuteReadWriteFunction(() => dynadimScript.QueueSceneReset(ReadNode, model.MaxNumberOfScenes), FeatureSet.DynadimLed.Scenes);
        ExecuteReadWriteFunction(() => dynadimScript.QueueMidnightLineReset(ReadNode), FeatureSet.DynadimLed.MidnightLine);
        // The time-based item is requested only for the Sequential type, and the override item
        // only when the model has an override.
        if (model.TimeBasedType == DynadimTimeBased.Sequential)
        {
            ExecuteReadWriteFunction(() => dynadimScript.QueueTimeBasedReset(ReadNode), FeatureSet.DynadimLed.TimeBased);
        }
        if (model.HasOverride)
        {
            // The override item is queued through QueueSceneRead but under the Override name, so
            // its result reaches GetOverrideData.
            ExecuteReadWriteFunction(() => dynadimScript.QueueSceneRead(ReadNode), FeatureSet.DynadimLed.Override);
        }

    }

    // the state will be updated automatically in readwriteState
    public override void WriteConfiguration()
    {

        var dynadimScript = (DynadimSceneFeature)Script;

        List<DynadimScriptScene> scenes = new List<DynadimScriptScene>();
        // Each scene is reduced to hour, minute and dim level; every scene gets zero as its first
        // argument, and the date part and fade time are not passed.
        foreach (var scene in model.Schedule.Parameters)
        {
            int hour = scene.Time.Value.Hour;
            int minute = scene.Time.Value.Minute;
            scenes.Add(new DynadimScriptScene(0, scene.DimLevel.Value, hour, minute));
        }
        ExecuteReadWriteFunction(() => dynadimScript.QueueMidnightLine(model.MidnightOffset.Value, WriteNode), FeatureSet.DynadimLed.MidnightLine);

        ExecuteReadWriteFunction(() => dynadimScript.ConfigureScenes(scenes, WriteNode, model.MaxNumberOfScenes), FeatureSet.DynadimLed.Scenes);

        if (model.TimeBasedType == DynadimTimeBased.Sequential)
        {
            // The value is copied into a local before queueing, so the lambda sends the value as
            // it was when queued, not whatever the model holds when the action runs.
            var timeBased = model.TimeBased.Value;
            ExecuteReadWriteFunction(() => dynadimScript.QueueTimeBased(timeBased, WriteNode), FeatureSet.DynadimLed.TimeBased);
        }
        if (model.HasOverride)
        {
            var overrideState = model.OverrideEnabled.Value;
            ExecuteReadWriteFunction(() => dynadimScript.QueueEnabledWrite(overrideState, WriteNode), FeatureSet.DynadimLed.Override);
        }
    }


    public override void HandleFeatureDataReceived(string featureName)
    {
        // Fetches the table the script collected for this item and routes it by name into
        // tempModel; a name matching none of the branches is ignored.
        DataTable acquiredData = Script.GetData(featureName);
        if (featureName == FeatureSet.DynadimLed.MinDimLevel)
        {
            GetMinDimLevelData(acquiredData, tempModel);
        }
        else if (featureName == FeatureSet.DynadimLed.MidnightLine)
        {
            GetMidnightLineData(acquiredData, tempModel);
        }
        else if (featureName == FeatureSet.DynadimLed.Scenes)
        {
            GetScenesData(acquiredData, tempModel);
            // For non-Sequential types no TimeBased item was queued, so the time-based value is
            // initialised here, once the scenes arrive.
            if (model.TimeBasedType != DynadimTimeBased.Sequential)
            {
                tempModel.InitTimeBasedValue();
            }
        }
        else if (featureName == FeatureSet.DynadimLed.TimeBased)
        {
            GetTimeBasedData(acquiredData, tempModel);
            tempModel.InitTimeBasedValue();
        }
        else if (featureName == FeatureSet.DynadimLed.Override)
        {
            GetOverrideData(acquiredData, tempModel);
        }
    }

    #endregion

    void SendDemoPowerLevel(object sender, DemoEventArgs e)
    {
        // State is reset to the default status on every event; the light level is sent only when
        // the write target is a device page.
        ReadWriteStatus x = default(ReadWriteStatus);
        State = x;

        if (WriteNode != null && WriteNode.Type == NetworkNode.NodeType.DevicePage)
        {
            var dynadimScript = (DynadimSceneFeature)Script;
            // The demo light level is converted to a DALI arc power value and narrowed to a byte.
            dynadimScript.QueueLightLevel((byte)Dali.LightLevelToArcPower(e.LightLevel), WriteNode);
        }

    }

    #region Private Methods
    /// <summary>
    /// Builds a one-column, one-row table named after the item; the matching reader further down
    /// accepts only exactly one row that contains this column.
    /// </summary>
    DataTable GetTimeBasedData()
    {
        // sequentially, the files has to get aligned in strict sequence which has already been defined in the schema
        DataTable data = new DataTable();
        data.Columns.Add(FeatureSet.DynadimLed.TimeBased, typeof(bool));
        data.Rows.Add(model.TimeBased.Value);
        return data;
    }

    DataTable GetOverrideData()
    {
        // sequentially, the files has to get aligned in strict sequence which has already been defined in the schema
        DataTable data = new DataTable();
        data.Columns.Add(FeatureSet.DynadimLed.Override, typeof(bool));
        data.Rows.Add(model.OverrideEnabled.Value);
        return data;
    }

    DataTable GetMidnightLineData()
    {
        // sequentially, the files has to get aligned in strict sequence which has already been defined in the schema
        DataTable data = new DataTable();
        data.Columns.Add(FeatureSet.DynadimLed.MidnightLine, typeof(int));
        data.Rows.Add(model.MidnightOffset.Value);
        return data;
    }

    /// <summary>
    /// One row per scene in schedule order, with Hours, Minutes and DimPercent columns; a scene at
    /// 22:30 with dim level 60 becomes the row (22, 30, 60). An empty schedule yields a table with
    /// the columns and no rows.
    /// </summary>
    DataTable GetScenesData(ContainerParameter<DynadimScene> schedule)
    {
        // sequentially, the files has to get aligned in strict sequence which has already been defined in the schema
        DataTable data = new DataTable(FeatureSet.DynadimLed.Scenes);
        data.Columns.Add("Hours", typeof(int));
        data.Columns.Add("Minutes", typeof(int));
        data.Columns.Add("DimPercent", typeof(int));
        foreach (var item in schedule.Parameters)
        {
            data.Rows.Add(item.Time.Value.Hour, item.Time.Value.Minute, item.DimLevel.Value);
        }
        return data;
    }

    /// <summary>
    /// With any row count other than one, or without the column, the offset keeps its prior value;
    /// the cell must hold a boxed int or the cast throws.
    /// </summary>
    void GetMidnightLineData(DataTable data, DynadimmerViewModelData model)
    {
        int rowCount = data.Rows.Count;
        if (rowCount == 1)
        {
            if (data.Columns.Contains(FeatureSet.DynadimLed.MidnightLine))
            {
                model.MidnightOffset.Value = (int)data.Rows[0][FeatureSet.DynadimLed.MidnightLine];
            }

        }
    }

    void GetMinDimLevelData(DataTable data, DynadimmerViewModelData model)
    {
        int rowCount = data.Rows.Count;
        if (rowCount == 1)
        {
            if (data.Columns.Contains(FeatureSet.DynadimLed.MinDimLevel))
            {
                // The device reports an arc power level, which is converted back to a light level
                // for the model, the reverse of the conversion in SendDemoPowerLevel.
                int arcLevel = (int)data.Rows[0][FeatureSet.DynadimLed.MinDimLevel];
                model.MinDimLevel.Value = Dali.ArcPowerToLightLevel(arcLevel);
            }
        }
    }

    void GetScenesData(DataTable data, DynadimmerViewModelData model)
    {
        // Starts from a clone of the live model's schedule (this.model, not the parameter), clears
        // it, rebuilds it from the rows and copies the result into the target model, so the
        // target's scenes are replaced, not merged; zero rows give an empty schedule.
        var schedule = (ContainerParameter<DynadimScene>)this.model.Schedule.Clone();
        schedule.Parameters.Clear();
        foreach (DataRow row in data.Rows)
        {
            DynadimScene scene = new DynadimScene();
            try
            {
                // The time is built on a fixed calendar day. An out-of-range hour or minute such
                // as 24 throws here, as does a missing or non-int column, and the catch then sets
                // midnight.
                scene.Time.Value = new DateTime(2008, 1, 1, (int)row["Hours"], (int)row["Minutes"], 0);
                if (System.Linq.Enumerable.Range(0, 7).Contains((int)row["Hours"]))
                {
                    scene.Time.Value = scene.Time.Value.AddDays(0);
                }
            }
            catch
            {
                // hardcode because the time is 24 hour with hour value == 0
                scene.Time.Value = new DateTime(2008, 1, 1, 0, 0, 0);
            }

            // DimPercent is read outside the try, so a missing or non-int value here throws out of
            // the method; fade time is always set to zero.
            scene.DimLevel.Value = (int)row["DimPercent"];
            scene.FadeTime.Value = 0;
            schedule.Parameters.Add(scene);
        }

        model.Schedule.Copy(schedule);
    }

    void GetTimeBasedData(DataTable data, DynadimmerViewModelData model)
    {
        int rowCount = data.Rows.Count;
        if (rowCount == 1)
        {
            if (data.Columns.Contains(FeatureSet.DynadimLed.TimeBased) == true)
            {
                // The cell must hold a boxed bool; InitTimeBasedValue runs right after the flag is
                // set, before any caller-side initialisation.
                model.TimeBased.Value = (bool)data.Rows[0][FeatureSet.DynadimLed.TimeBased];
                model.InitTimeBasedValue();
            }
        }
    }

    void GetOverrideData(DataTable data, DynadimmerViewModelData model)
    {
        int rowCount = data.Rows.Count;
        if (rowCount == 1)
        {
            if (data.Columns.Contains(FeatureSet.DynadimLed.Override) == true)
            {
                // Follows the same one-row, one-column rule as the other readers; otherwise the
                // override flag keeps its prior value.
                model.OverrideEnabled.Value = (bool)data.Rows[0][FeatureSet.DynadimLed.Override];
            }
        }
    }
    #endregion
}
