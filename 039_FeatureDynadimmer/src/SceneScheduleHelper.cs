/*
 * Brings a Dynadimmer schedule of timed scenes into the form the device accepts, then checks it.
 * SortAndValidateSchedule trims the list, has SnapToInterval place every time on day 1 or 2 of
 * ScheduleYear, clips, sorts by time and may pull the first scene to StartHour:00.
 * ValidateSchedule changes no times; it only sets NotValid statuses and messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface;
using FeatureDynadimmer;
using FeatureDynadimmer.Properties;

internal static class SceneScheduleHelper
{
    /// <summary>
    /// Year of every schedule DateTime built here; only January 1 and 2 of it are used.
    /// </summary>
    private static readonly int ScheduleYear = ValueProvider.jz(5);
    /// <summary>
    /// Subtracted from EndHour to give the cut-off hour separating evening times on day 1 from
    /// after-midnight times on day 2.
    /// </summary>
    private static readonly int MidnightMargine = ValueProvider.jz(35);

    /// <summary>
    /// Validator for the whole viewmodel with all of its parameters
    /// </summary>
    /// <param name="viewModel">The view model that needs to be validated</param>
    internal static void ValidateSchedule(FeatureViewModel viewModel)
    {
        DynadimmerViewModelData model = viewModel as DynadimmerViewModelData;
        if (model == null) { throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, StringsDynadimmer.Schedule)); }

        // The check starts at StartHour:00 on day 1, so with StartHour 18 a first scene at 17:00
        // on day 1 is NotValid, while after-midnight scenes on day 2 compare later.
        DateTime previousTime = new DateTime(ScheduleYear, 1, 1, model.StartHour, 0, 0);
        foreach (DynadimScene scene in model.Schedule.Parameters)
        {
            if (scene.Time.Value < previousTime)
            {
                scene.Time.Status = ParameterStatus.NotValid;
                scene.Time.StatusMessage = FeatureGenericStrings.Validator_noStringValueToCheck;
            }
            previousTime = scene.Time.Value;
        }

        // Only the first matching check below sets the schedule status; the start-hour check runs
        // only when the count is within 1 to MaxNumberOfScenes.
        if (model.NumberOfScenes > model.MaxNumberOfScenes)
        {
            model.Schedule.Status = ParameterStatus.NotValid;
            model.Schedule.StatusMessage = FeatureGenericStrings.Validator_valueNotInRange;
        }
        else if (model.Schedule.Parameters.Count == 0)
        {
            model.Schedule.Status = ParameterStatus.NotValid;
            model.Schedule.StatusMessage = FeatureGenericStrings.Validator_NoValidList;
        }
        else if (model.Schedule.Parameters.Count > model.MaxNumberOfScenes)
        {
            model.Schedule.Status = ParameterStatus.NotValid;
            model.Schedule.StatusMessage = FeatureGenericStrings.Validator_valueNotInRange;
        }
        else if (!model.FillStartOfGraph) // the first entry has to start on the start hour
        {
            // The first scene is edited as a copy and copied back, so its time carries the
            // NotValid status and message, which the schedule repeats.
            DynadimScene sceneCopy = new DynadimScene(model.Schedule.Parameters[0]);
            DateTime firstTime = sceneCopy.Time.Value;
            if (firstTime.Hour != model.StartHour || firstTime.Minute != 0)
            {
                sceneCopy.Time.Status = ParameterStatus.NotValid;
                model.Schedule.Status = ParameterStatus.NotValid;
                sceneCopy.Time.StatusMessage = StringsDynadimmer.Validator_first_entry_not_on_hour;
                model.Schedule.Parameters[0].Copy(sceneCopy);
                model.Schedule.StatusMessage = sceneCopy.Time.StatusMessage;
            }
        }
    }

    internal static void SortAndValidateSchedule(FeatureViewModel viewModel)
    {
        DynadimmerViewModelData model = viewModel as DynadimmerViewModelData;
        if (model == null) { throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, StringsDynadimmer.Schedule)); }

        // Trims from the end of the still unsorted list, so the entries removed are the last in
        // current order, not the latest in time.
        while (model.Schedule.Parameters.Count > model.MaxNumberOfScenes)
        {
            model.Schedule.Parameters.Remove(model.Schedule.Parameters.Last());
        }
        SnapToInterval(model);

        model.Schedule.Clip();
        model.MidnightOffset.Clip();
        model.TimeBased.Clip();
        model.MinDimLevel.Clip();
        // Sorting follows snapping because snapping moves times between day 1 and day 2, which
        // changes their order.
        model.Schedule.Parameters = new ParameterList<DynadimScene>(model.Schedule.Parameters.OrderBy(x => x.Time.Value).ToList());
        if (model.Schedule.Parameters.Count == 0)
        {
            model.Schedule.Status = ParameterStatus.NotValid;
            model.Schedule.StatusMessage = FeatureGenericStrings.Validator_NoValidList;
        }
        else if (!model.FillStartOfGraph)  // first entry starts on the start hour
        {
            DynadimScene firstScene = model.Schedule.Parameters[0];
            DateTime time = firstScene.Time.Value;
            if (time.Hour != model.StartHour || time.Minute != 0)
            {
                firstScene.Time.Value = new DateTime(ScheduleYear, 1, 1, model.StartHour, 0, 0);
                firstScene.Validate();
            }
        }
    }

    /// <summary>
    /// moves the entries onto the day and hour range accepted by the device
    /// </summary>
    /// <param name="model">schedule model</param>
    private static void SnapToInterval(DynadimmerViewModelData model)
    {
        // Snaps times on a clone and writes them all back with one Copy at the end.
        ContainerParameter<DynadimScene> clonedModel = (ContainerParameter<DynadimScene>) model.Schedule.Clone();
        foreach (DynadimScene scene in clonedModel.Parameters)
        {
            if (model.TimeBased.Value)
            {
                // keep hour and minute on the first day, remove seconds
                DateTime time = scene.Time.Value;
                // Time-based schedules fold any time off day 1 back onto day 1 with the same hour
                // and minute and zero seconds; day-1 times stay as they are.
                if (time.Day != 1)
                {
                    scene.Time.Value = new DateTime(ScheduleYear, 1, 1, time.Hour, time.Minute, 0);
                }
            }
            else
            {
                DateTime time = scene.Time.Value;
                if (time.Hour >= (model.EndHour - MidnightMargine) && time.Hour < model.StartHour)
                {
                    int hour = time.Hour;
                    // Picks the nearer edge of the gap between cut-off and StartHour: with cut-off
                    // 6 and StartHour 12, hour 8 gives 4 against 2 and goes to the cut-off; hour
                    // 11 gives 1 against 5 and goes to StartHour; a tie goes to the cut-off.
                    if (model.StartHour - hour < hour - (model.EndHour - MidnightMargine))
                    {
                        // time is closer to the start of the range, snap to the start hour
                        hour = model.StartHour;
                        scene.Time.Value = new DateTime(ScheduleYear, 1, 1, hour, 0, 0);
                    }
                    else
                    {
                        // time is closer to the end of the range, snap to the end hour of the next day
                        hour = (model.EndHour - MidnightMargine);
                        scene.Time.Value = new DateTime(ScheduleYear, 1, 2, hour, 0, 0);
                    }
                }
                time = scene.Time.Value;
                // Hours before the cut-off, and a time equal to Max, go on day 2, all else on day
                // 1, keeping hour and minute; with cut-off 6, 03:15 lands on day 2 and 21:40 on
                // day 1.
                if (time.Hour < model.EndHour - MidnightMargine || scene.Time.Value == scene.Time.Max) 
                {
                    // time is after midnight, place it on the next day and remove seconds
                    scene.Time.Value = new DateTime(ScheduleYear, 1, 2, time.Hour, time.Minute, 0);
                }
                else
                {
                    scene.Time.Value = new DateTime(ScheduleYear, 1, 1, time.Hour, time.Minute, 0);
                }
                
            }
        }
        model.Schedule.Copy(clonedModel);
    }
}
