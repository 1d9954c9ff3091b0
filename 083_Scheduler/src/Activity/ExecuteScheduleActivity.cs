/*
 * Runs each loaded schedule in turn against the root node of the current communication network
 * layout and ends the activity when they finish. ResetActivity builds one ScheduleExecutor per
 * schedule, keyed by file type. RunActivity starts them one after another and blocks on a
 * WaitPulse between starts. The state-change handler releases that wait, and when the sender is
 * the dictionary's last executor it ends the activity as successful; a failed start ends it as
 * unsuccessful instead. Executed items are logged to file for query commands, and
 * RunScheduleFinished detaches both handlers from every executor.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Resources = Languages.Resources;
using ComponentStrings = Languages.Resources.ComponentStrings;
using static Languages.Languages;

#endregion


namespace Scheduler.Activity
{
    /// <summary>
    /// Responsible to run schedule files.
    /// </summary>
    public class ExecuteScheduleActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Command type whose ids, as reported by the running executor, decide which executed items
        /// are written to the log.
        /// </summary>
        private const string COMMAND_TYPE_NAME = "Query";
        private readonly IExecuteScheduleActivityContent _activityContent;
        /// <summary>
        /// Executor most recently started by RunActivity; the item-executed handler asks it for
        /// query command ids, so it is set before that executor starts.
        /// </summary>
        private ScheduleExecutor _runningExecutor = null;
        /// <summary>
        /// One executor per schedule file type, rebuilt on every reset; null until the first reset.
        /// </summary>
        private Dictionary<ScheduleFileTypes, ScheduleExecutor> _schedulersExecutor;

        /// <summary>
        /// Blocks RunActivity after each start until the state-change handler pulses it.
        /// </summary>
        private readonly WaitPulse _waitPulse = new WaitPulse();
        

        #region Properties
        public override string Name
        {
            get { return Resources.ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_Name; }
        }

        /// <summary>
        /// Returns whether all running scheduleExecutor have finished.
        /// </summary>
        private bool IsFinished
        {
            get
            {
                // A null dictionary counts as finished; otherwise every executor in it, started or
                // not, must report Finished.
                return _schedulersExecutor == null || _schedulersExecutor.All(x => x.Value.State == ScheduleExecutorState.Finished);
            }
        }
        #endregion


        /// <summary>
        /// Initializes the Instance.
        /// </summary>
        /// <param name="activityContent"></param>
        /// <param name="waitForUserInput"></param>
        public ExecuteScheduleActivity(IExecuteScheduleActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        protected override void HandleTermination()
        {
            // Stops every executor created by the last reset, not only the one currently running.
            foreach (ScheduleExecutor schedule in _schedulersExecutor.Values)
            {
                schedule.Stop();
            }
        }

        protected override void ResetActivity()
        {
            // Sets the initial step
            _activityContent.SetCurrentStep(Enum.GetName(typeof(SchedulerActivityStep), SchedulerActivityStep.None));
            // Rebuilt on every reset so a rerun gets new executors; with no schedules it stays
            // empty.
            _schedulersExecutor = new Dictionary<ScheduleFileTypes, ScheduleExecutor>();
            if (_activityContent.Schedules == null) return;
            foreach (var schedule in _activityContent.Schedules)
            {
                // Each executor shares the content's communication manager and device layer.
                var scheduleExec = new ScheduleExecutor(_activityContent.CommunicationManager, _activityContent.DevLayer, new Traceability.NullTraceabilityController())
                {
                    Schedule = schedule.Value
                };
                _schedulersExecutor.Add(schedule.Key, scheduleExec);
            }
        }

        protected override void RunActivity()
        {
            // With no schedules the activity succeeds at once without asking for a network layout.
            if (_activityContent.Schedules != null && _activityContent.Schedules.Any())
            {
                foreach (var schedulePair in _schedulersExecutor)
                {
                    // Recorded before the start so item events raised during this run are checked
                    // against this executor's query ids.
                    _runningExecutor = schedulePair.Value;
                    // A schedule that failed to start has already finished the activity.
                    if (!RunSchedule(schedulePair.Value)) return;
                    // Waits for the state-change handler to pulse, so schedules run strictly one
                    // at a time in dictionary order.
                    _waitPulse.Wait();
                }
            }
            else
            {
                RunScheduleFinished(true);
            }
        }

        private bool RunSchedule(ScheduleExecutor schedule)
        {
            // Handlers are attached just before the start and removed from all executors in
            // RunScheduleFinished.
            schedule.ScheduleStateChanged += schedule_ScheduleStateChanged;
            schedule.ScheduleItemExecuted += schedule_ScheduleItemExecuted;

            NetworkNode rootNode;

            try
            {
                // The schedule is started on the root of the layout for the currently selected
                // communication type; a failure here or in Start lands in the catch.
                rootNode = _activityContent.CommunicationManager.GetNetworkLayout(_activityContent.CommunicationManager.CurrentCommType).Root;
                schedule.Start(rootNode);
                // After a successful start the step is set back to None.
                _activityContent.SetCurrentStep(Enum.GetName(typeof(SchedulerActivityStep), SchedulerActivityStep.None));
            }
            catch (Exception ex)
            {
                InvokeLoggableEvent(string.Format(ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_OthersException, ex.Message),
                    LoggableEventArgs.Levels.Error);
                // Exit code and step/message pair record that the failure happened at the
                // ExecuteSchedule step.
                _activityContent.LastExitCode = ExitCode.ScheduleExecutionFailed;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                                             Enum.GetName(typeof(SchedulerActivityStep), SchedulerActivityStep.ExecuteSchedule),
                                             PrefixWithErrorNumber(ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidSchedulerFile));
                // Failure finishes the activity here, and RunActivity starts no further schedule.
                RunScheduleFinished(false);
                return false;
            }
            return true;
        }

        private string TranslateResult(Result result)
        {
            // Any result without a case below falls back to the enum member's name.
            var resultStr = result.ToString();
            switch (result)
            {
                case Result.DeviceBusy:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_DeviceBusy;
                    break;
                case Result.TimedOut:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_SendScheduleTimedOut;
                    break;
                case Result.ResponseTimedOut:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_ReceiveScheduleResponseTimeout;
                    break;
                case Result.BadSequence:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_BadSequence;
                    break;
                case Result.Aborted:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_ScheduleAborted;
                    break;
                case Result.Failed:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_ScheduleReceivedAnError;
                    break;
                case Result.Successful:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_Successful;
                    break;
                case Result.InvalidResponse:
                    resultStr = ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidResponse;
                    break;
            }
            return resultStr;
        }

        private void schedule_ScheduleStateChanged(object sender, EventArgs eventArgs)
        {
            // Returns without pulsing until every executor in the dictionary reports Finished, so
            // earlier state changes do nothing.
            while (!IsFinished)
            {
                return;
            }
            // Releases RunActivity's wait so its loop can move on to the next executor.
            _waitPulse.Pulse();
            var schedule = (ScheduleExecutor) sender;
            // Only the executor that is the last entry of the dictionary RunActivity walks ends
            // the activity; for any other sender the pulse alone lets the loop continue.
            var lastScheduleExec = _schedulersExecutor.Last();
            // Finishes the activity once the last executor has finished
            if (schedule == lastScheduleExec.Value)
            {
                RunScheduleFinished(true);
            }
        }

        private bool IsCmdNameQuery(int cmdId)
        {
            return GetCommandNameType(cmdId);
        }

        private bool GetCommandNameType(int cmdId)
        {
            // Looks up the Query-type command ids on the executor currently running; this runs for
            // each executed item while output is enabled.
            IEnumerable<int> queryCommands = _runningExecutor.GetCommandIds(COMMAND_TYPE_NAME);
            return queryCommands.Contains(cmdId);
        }

        private void schedule_ScheduleItemExecuted(object sender, ScheduleItemExecutedEventArgs e)
        {
            // Logs only when schedule output is enabled and the item's command id is a query
            // command.
            if (_activityContent.ScheduleOutputEnabled && IsCmdNameQuery(e.CmdId))
            {
                // Hex data appears only for successful items that carry data; otherwise an empty
                // string is used.
                var parsedDataAsHexString = e.Result == Result.Successful && e.Data != null ? Conversion.ParseByteArrayToHexString(e.Data) : string.Empty;
                // Successful items use the format that includes the data, every other result the
                // shorter format with only the command name and translated result.
                var msg = (e.Result == Result.Successful)
            ? string.Format(ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_ItemExecutedSuccessfullyQuery, e.CmdName, TranslateResult(e.Result), parsedDataAsHexString)
            : string.Format(ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_ItemExecutedSuccessfullyOtherCommands, e.CmdName, TranslateResult(e.Result));
                InvokeLoggableEvent(msg, LoggableEventArgs.Levels.Info, LoggableEventArgs.Type.File);
            }
        }

        private void RunScheduleFinished(bool success)
        {
            // Unsubscribes from every executor, including ones never started, so later events no
            // longer reach this activity.
            foreach (var schedule in _schedulersExecutor)
            {
                schedule.Value.ScheduleStateChanged -= schedule_ScheduleStateChanged;
                schedule.Value.ScheduleItemExecuted -= schedule_ScheduleItemExecuted;
            }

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
