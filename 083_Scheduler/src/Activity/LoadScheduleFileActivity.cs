/*
 * Loads up to two schedule files, a single-shot one and a scheduler one, into the activity
 * content's Schedules dictionary keyed by file type. ResetActivity creates a ScheduleExecutor
 * whose command dictionary is handed to the file handler so that each loaded schedule can resolve
 * its commands. RunActivity tries the single-shot path first and the scheduler path second,
 * skipping any path that is null or empty, and stops at the first file that fails to load. A load
 * failure records an invalid-file exit code and a step/message pair naming the failed file type,
 * and then the activity finishes as unsuccessful.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using ActivitiesInterface;
using Traceability;
using Utility;
using Resources = Languages.Resources;
using ComponentStrings = Languages.Resources.ComponentStrings;
using static Languages.Languages;

#endregion

// ReSharper disable once CheckNamespace
namespace Scheduler.Activity
{
    /// <summary>
    /// Responsible to load a schedule file.
    /// </summary>
    public class LoadScheduleFileActivity : ActivitiesInterface.Activity
    {
        private readonly ILoadScheduleFileActivityContent _activityContent;
        /// <summary>
        /// Used only to supply the configured command dictionary; recreated on each reset.
        /// </summary>
        private ScheduleExecutor _scheduleExecutor;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadScheduleFileActivity"/> class.
        /// </summary>
        /// <param name="activityContent">
        /// The activity content.
        /// </param>
        /// <param name="waitForUserInput">
        /// The wait for user input.
        /// </param>
        public LoadScheduleFileActivity(ILoadScheduleFileActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        #region Properties

        /// <summary>
        /// Gets the activity name.
        /// </summary>
        /// <returns>the name of the activity as a string.</returns>
        public override string Name
        {
            get { return Resources.ComponentStrings.Scheduler_Activity_LoadScheduleActivity_Name; }

        }

        #endregion

        protected override void ResetActivity()
        {
            // Sets the initial step
            _activityContent.SetCurrentStep(Enum.GetName(typeof(LoadScheduleFileActivityStep), LoadScheduleFileActivityStep.None));
            _scheduleExecutor = new ScheduleExecutor(_activityContent.CommunicationManager, _activityContent.DevLayer, new NullTraceabilityController());
        }

        protected override void RunActivity()
        {
            // Replaced on every run so schedules from a previous run never carry over; with both
            // paths empty the activity succeeds with an empty dictionary, which
            // ExecuteScheduleActivity treats as nothing to run.
            _activityContent.Schedules = new Dictionary<ScheduleFileTypes, Schedule>();

            if (!string.IsNullOrEmpty(_activityContent.SingleShotSchedulerFileLocation))
            {
                var singleSchedule = LoadScheduleFile(_activityContent.SingleShotSchedulerFileLocation, ScheduleFileTypes.Single);
                if (singleSchedule != null)
                {
                    _activityContent.Schedules.Add(ScheduleFileTypes.Single, singleSchedule);
                }
                else
                {
                    // LoadScheduleFile has already set the exit code and message; this only ends
                    // the activity, so the scheduler file is not attempted.
                    LoadScheduleFileFinished(false);
                    return;
                }
            }

            if (!string.IsNullOrEmpty(_activityContent.SchedulerFileLocation))
            {
                var schedule = LoadScheduleFile(_activityContent.SchedulerFileLocation, ScheduleFileTypes.Scheduler);
                if (schedule != null)
                {
                    _activityContent.Schedules.Add(ScheduleFileTypes.Scheduler, schedule);
                }
                else
                {
                    LoadScheduleFileFinished(false);
                    return;
                }

            }

            LoadScheduleFileFinished(true);
        }

        private Dictionary<int, string> GetConfiguredCommands()
        {
            return _scheduleExecutor.CommandsDictionary();
        }

        private Schedule LoadScheduleFile(string location, ScheduleFileTypes typeSchedule)
        {
            Schedule schedule = null;
            try
            {
                var schedHandler = new ScheduleFileHandler(new FileHandler.NonStaticFileAccessor());
                // A null command dictionary is replaced by an empty one before loading.
                var commands = GetConfiguredCommands() ?? new Dictionary<int, string>();
                schedule = schedHandler.Load(location, false, commands);
            }
            catch (CryptographicException ex)
            {
                InvokeLoggableEvent(string.Format(ComponentStrings.Scheduler_Activity_LoadScheduleActivity_CryptographicException, ex.Message), LoggableEventArgs.Levels.Error);
                // Only these two exception types are caught; the schedule stays null, which
                // RunActivity treats as a failed load.
                LoadScheduleUnsucessful(typeSchedule);
            }
            catch (InvalidOperationException ex)
            {
                InvokeLoggableEvent(string.Format(ComponentStrings.Scheduler_Activity_LoadScheduleActivity_CryptographicException, ex.Message), LoggableEventArgs.Levels.Error);
                LoadScheduleUnsucessful(typeSchedule);
            }
            return schedule;
        }

        private void LoadScheduleUnsucessful(ScheduleFileTypes typeSchedule)
        {
            LoadScheduleFileActivityStep stepType;
            // Single maps to the single-shot step; any other file type is reported as the
            // scheduler step.
            switch (typeSchedule)
            {
                case ScheduleFileTypes.Single:
                    stepType = LoadScheduleFileActivityStep.LoadSingleState;
                    break;
                default:
                    stepType = LoadScheduleFileActivityStep.LoadSchedulerState;
                    break;
            }
            // Shared failure result for both file types; only the step name in the tuple tells
            // them apart.
            _activityContent.LastExitCode = ExitCode.InvalidSchedulerFile;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                                         Enum.GetName(typeof(LoadScheduleFileActivityStep), stepType),
                                         PrefixWithErrorNumber(ComponentStrings.Scheduler_Activity_LoadScheduleActivity_InvalidSchedulerFile));
        }

        private void LoadScheduleFileFinished(bool success)
        {
            // Success reports done; failure uses the base class's unsuccessful finish after the
            // exit code and message were set.
            if (success)
            {
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                FinishAsUnsuccessful();
            }
        }
    }
}
