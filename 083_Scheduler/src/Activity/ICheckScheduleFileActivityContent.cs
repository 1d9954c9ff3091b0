using System;
using System.Collections.Generic;
using ActivitiesInterface;

namespace Scheduler.Activity
{
    /// <summary>
    /// The content <see cref="CheckSchedulerActivity"/> takes the schedules to check from.
    /// </summary>
    public interface ICheckScheduleFileActivityContent : IActivityContent
    {
        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; }

        ExitCode LastExitCode { set; }

        Tuple<string, string> StepAndGuiMessage { set; }

        void SetCurrentStep(string step);
    }

    /// <summary>
    /// The steps of <see cref="CheckSchedulerActivity"/>.
    /// </summary>
    public enum CheckScheduleFileActivityStep
    {
        MissingStartMarker,
        InfiniteLoopsInLoopSchedule,
        InfiniteLoopsInSchedule
    }
}
