using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;

namespace Scheduler.Activity
{
    /// <summary>
    /// The content <see cref="ExecuteScheduleActivity"/> runs the loaded schedules from.
    /// </summary>
    public interface IExecuteScheduleActivityContent : IActivityContent
    {
        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; }

        ICommunicationManager CommunicationManager { get; }

        DeviceLayerInterface.IDeviceLayer DevLayer { get; }

        /// <summary>
        /// Whether the results of query commands are written to the file log.
        /// </summary>
        bool ScheduleOutputEnabled { get; }

        ExitCode LastExitCode { set; }

        Tuple<string, string> StepAndGuiMessage { set; }

        void SetCurrentStep(string step);
    }
}
