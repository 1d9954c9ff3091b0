using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureDynadimmer;
using FeatureGenerics.Scripts;
using FeatureLumiStep;
using NetworkLayout;
using Utility;

/// <summary>
/// Base for LumiStep device scripts: it sets up the buffered tables, and derived scripts do the
/// device-specific reads and writes.
/// </summary>
internal abstract class LumiStepScriptBase : FeatureScript
{
    protected const int DEFAULT_HOUR_AFTER_MIDPOINT = 6;
    protected const int HOURS_IN_A_DAY = 24;
    protected const int DEFAULT_DIM_LEVEL = 100;

    protected LumiStepScriptBase(ICommunicationManager commManager) : base(commManager)
    {
        // The table name and its single column share the Enabled key, so rows added by
        // AddEnabledRow hold one bool.
        DataTable lumistepEnabled = new DataTable(FeatureSet.LumiStep.Enabled);
        lumistepEnabled.Columns.Add(FeatureSet.LumiStep.Enabled, typeof(bool));

        FeatureData.Add(FeatureSet.LumiStep.Enabled, lumistepEnabled);

        DataTable scenes = new DataTable(FeatureSet.LumiStep.Scenes);
        scenes.Columns.Add(FeatureSet.LumiStep.DimPeriod, typeof(int));
        scenes.Columns.Add(FeatureSet.LumiStep.DimLevel, typeof(int));
        // Columns are filled by position in BuildSceneRows as (hour, dim level, valid flag), so
        // their order must stay the same.
        scenes.Columns.Add("1", typeof(bool));

        FeatureData.Add(FeatureSet.LumiStep.Scenes, scenes);
    }

    internal void RefreshNodeOn(NetworkNode node)
    {
        FeatureData[FeatureSet.LumiStep.Enabled].Clear();
        // The buffer is emptied before the read is queued, so only the values the read returns are
        // left in it.
        QueueAction(() => ApplyNodeOn(node), FeatureSet.LumiStep.Enabled, ReadWriteStatus.Read, node);
    }

    protected abstract void ApplyNodeOn(NetworkNode node);

    internal void RefreshNodeOff(NetworkNode node)
    {
        FeatureData[FeatureSet.LumiStep.Scenes].Clear();
        QueueAction(() => ApplyNodeOff(node), FeatureSet.LumiStep.Scenes, ReadWriteStatus.Read, node);
    }

    protected abstract void ApplyNodeOff(NetworkNode node);

    internal void RefreshNodeEnabled(bool enabled, NetworkNode node)
    {
        FeatureData[FeatureSet.LumiStep.Enabled].Rows.Clear();
        // Only the rows are cleared here, while RefreshNodeOn clears the whole table.
        QueueAction(() => ApplyNodeEnabledState(enabled, node), FeatureSet.LumiStep.Enabled, ReadWriteStatus.Write, node);
    }


    protected abstract void ApplyNodeEnabledState(bool enabled, NetworkNode node);

    /// <summary>
    /// Configures the LumiStep with a LumiStep device.
    /// 
    /// The dimPeriod (in hours) is the sunrise-sunset period.
    /// The dimLevel (0-100) is the percentage of the dim level you wish to achieve.
    /// </summary>
    internal void ResetDimSchedule(int dimPeriod, int dimLevel, NetworkNode node)
    {
        // Clear out the data table.
        FeatureData[FeatureSet.LumiStep.Scenes].Rows.Clear();

        // Write the device scenes.
        ApplyDimSchedule(dimPeriod, dimLevel, node);
    }

    protected abstract void ApplyDimSchedule(int dimPeriod, int dimLevel, NetworkNode node);

    /// <summary>
    /// Configures the Lumistep feature. Sets buffered data. Data written to device with <see cref="FeatureScript.WriteDataExecute" />
    /// </summary>
    /// <param name="enable">Sets the enabled parameter</param>
    protected void AddEnabledRow(bool enable)
    {
        FeatureData[FeatureSet.LumiStep.Enabled].Rows.Add(enable);
    }

    /// <summary>
    /// Configures the LumiStep feature. Sets buffered data. Data written to device with <see cref="FeatureScript.WriteDataExecute" />
    /// </summary>
    protected void BuildSceneRows(List<DynadimScriptScene> lumistepScenes, bool configurationValid)
    {
        // Sort by hour, and then by minute.
        List<DynadimScriptScene> scenes = lumistepScenes.OrderBy(x => x.Hour).ThenBy(x => x.Minute).ToList();

        // Determine if the day is represented as midnight in the SR/SS period or not.
        bool isMidnightSuninPeriod = scenes.First().SceneIndex == 0;

        // A schedule is marked valid only if the caller says so and the earliest scene has
        // SceneIndex 0.
        bool isValid = configurationValid && isMidnightSuninPeriod;

        // Write the values we have to write.
        foreach (DynadimScriptScene scene in scenes)
        {
            // Any fade or any minute other than zero cannot be shown as a whole-hour step, so
            // every row written from here on is marked invalid.
            if (scene.Fade != 0 || scene.Minute != 0)
            {
                isValid = false;
            }

            // Do not write the default scene at the midpoint.
            if (scene.Hour == DEFAULT_HOUR_AFTER_MIDPOINT && scene.DimLevel == DEFAULT_DIM_LEVEL)
            {
                // The restore scene at hour 6 with level 100 is what CreateScenes always adds, so
                // it is not stored as a row.
                continue;
            }

            // Modulo to account for any uniterated hours.
            int hour = (DEFAULT_HOUR_AFTER_MIDPOINT - scene.Hour + HOURS_IN_A_DAY) % HOURS_IN_A_DAY;

            // The hour is stored counting back from the midpoint. A scene at 22 is stored as (6 -
            // 22 + 24) % 24 = 8, and a scene at 0 is stored as 6.
            FeatureData[FeatureSet.LumiStep.Scenes].Rows.Add(hour, scene.DimLevel, isValid);
        }
    }

    /// <summary>
    /// Creates dynadimmer scenes.
    /// </summary>
    /// <param name="dimPeriod">The periods of the dim scene</param>
    /// <param name="dimLevel">The level of dimming you wish to achieve</param>
    protected List<DynadimScriptScene> CreateScenes(int dimPeriod, int dimLevel)
    {
        // Calculate what time we need to start at.
        int hour = HOURS_IN_A_DAY - (dimPeriod - DEFAULT_HOUR_AFTER_MIDPOINT);

        // When dimPeriod equals 6 the start hour works out to 24, which is moved to 0 so it stays
        // a valid hour of the day.
        if (hour == HOURS_IN_A_DAY)
        {
            hour = 0;
        }

        // Two scenes are made. The first dims at the start hour and the second goes back to 100%
        // at 06:00. With a 16-hour period the start is 24 - 10 = 14.
        List<DynadimScriptScene> lumistepScenes = new List<DynadimScriptScene>();

        // This scene represents the dim level at the start of the dim period.
        lumistepScenes.Add(new DynadimScriptScene(0, dimLevel, hour, 0));

        // This scene restores the default dim level.
        lumistepScenes.Add(new DynadimScriptScene(0, DEFAULT_DIM_LEVEL, DEFAULT_HOUR_AFTER_MIDPOINT, 0));

        // Return the completed list.
        return lumistepScenes;
    }
}
