/*
 * Runs a state machine of activities one at a time, starting each on its own STA thread and
 * reacting when that activity raises Done. Start resets the run and launches the start activity.
 * When an activity ends, CurrentActivityDone does one of three things: it ends the executor if the
 * activity is final, runs the shutdown path if a shutdown was requested, or otherwise asks the
 * state machine for the next activity for the reported outcome. Shutdown and Restart record a
 * reason and ask the running activity to terminate. Every start and result is logged and written
 * to a bounded trace, and log events from activities are passed on to the executor's own
 * subscribers.
 */
using System;
using System.Threading;
using System.Globalization;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    public abstract partial class Executor
    {
        /// <summary>
        /// Supplies the start activity, the shutdown activity and the next activity for each
        /// transition.
        /// </summary>
        private readonly StateMachine _stateMachine;
        private readonly ActivityTraceBuilder _activityTraceBuilder;

        /// <summary>
        /// Set by ShutdownCurrentActivity and cleared only by Start.
        /// </summary>
        private bool _terminating;
        /// <summary>
        /// Becomes null in TerminateExecutor, which makes CurrentActivity null and turns later
        /// Shutdown and Restart calls into no-ops.
        /// </summary>
        private ActivityMetaData _currentActivityMetaData;

        /// <summary>
        /// Rejecting a machine with no start activity guarantees that Start and the constructor
        /// always have an activity to point at.
        /// </summary>
        protected Executor(StateMachine machineToExecute)
        {
            if (machineToExecute.StartActivity == null)
            {
                throw new ArgumentException(Strings.DefaultMessage16);
            }

            _stateMachine = machineToExecute;
            _terminating = false;
            _currentActivityMetaData = _stateMachine.StartActivity;
            _activityTraceBuilder = new ActivityTraceBuilder();
        }

        /// <summary>
        /// The entries come from the trace builder, which puts its clipped marker first when older
        /// lines were dropped.
        /// </summary>
        public string ActivityTrace
        {
            get
            {
                return String.Join(Environment.NewLine, _activityTraceBuilder.TraceEntries.ToArray());
            }
        }

        /// <summary>
        /// Reported in ExecutorDoneEventArgs, and set by Shutdown, by Restart or by the derived
        /// class through SetExecutionDoneReason.
        /// </summary>
        protected ExecutionDone ExecutionDone { get; set; }

        protected IActivity CurrentActivity
        {
            get
            {
                return _currentActivityMetaData?.Activity;
            }
        }

        public void Start()
        {
            // The trace, the terminating flag and the current activity are reset here, so each run
            // begins at the start activity.
            _activityTraceBuilder.Clear();
            _terminating = false;
            _currentActivityMetaData = _stateMachine.StartActivity;

            StartCurrentActivity();
        }

        /// <summary>
        /// Shutdown and Restart differ only in the reason they record. If no activity is current,
        /// nothing is terminated and no Done event follows.
        /// </summary>
        public void Shutdown()
        {
            ExecutionDone = ExecutionDone.Terminated;

            ShutdownCurrentActivity();
        }

        public void Restart()
        {
            ExecutionDone = ExecutionDone.Restart;

            ShutdownCurrentActivity();
        }

        public event EventHandler<ExecutorDoneEventArgs> Done;

        public event EventHandler<LoggableEventArgs> LoggableEvent;

        /// <summary>
        /// The event arguments are stamped with local time, and nothing is built when no one
        /// subscribes.
        /// </summary>
        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level)
        {
            if (LoggableEvent != null)
            {
                var logEventArgs = new LoggableEventArgs(message, DateTime.Now, level);
                LoggableEvent(this, logEventArgs);
            }
        }

        /// <summary>
        /// Called only when a final activity ends and ExecutionDone is neither Restart nor
        /// Terminated, so derived classes pick the normal completion reason.
        /// </summary>
        protected abstract void SetExecutionDoneReason();

        private enum LoggingPurpose
        {
            ActivityStarted,
            ActivityEndedWithSuccess,
            ActivityEndedWithFailure,
            ActivityEndedWithSkip,
            ActivityEndedWithRetry,
            ActivityEndedWithCancel,
            ActivityTerminated
        }

        /// <summary>
        /// Handlers are attached before the thread starts so a quick Done is not missed. The start
        /// is traced before Run begins, and SetApartmentState must come before Thread.Start. The
        /// culture falls back to invariant when the state machine gives none.
        /// </summary>
        private void StartCurrentActivity()
        {
            var activity = CurrentActivity;
            RegisterActivityEventCallbacks(activity);
            var runActivityThread = new Thread(RunCurrentActivity)
            {
                Name = CurrentActivity.Name,
                CurrentCulture = _stateMachine.CurrentCultureInfo ?? CultureInfo.InvariantCulture,
                CurrentUICulture = _stateMachine.CurrentCultureInfo ?? CultureInfo.InvariantCulture,
            };
            LogEvent(LoggingPurpose.ActivityStarted,
                string.Format(Strings.DefaultMessage15, CurrentActivity.Name, _currentActivityMetaData.ActivityId),
                LoggableEventArgs.Levels.Debug);
            runActivityThread.SetApartmentState(ApartmentState.STA);
            runActivityThread.Start();
        }

        private void ShutdownCurrentActivity()
        {
            var activity = CurrentActivity;
            if (activity == null)
            {
                return;
            }

            // The flag stays set until the next Start, so every later completion of this run goes
            // to TerminateActivity instead of following the transition for its outcome.
            _terminating = true;
            CurrentActivity.Terminate();
        }

        /// <summary>
        /// Handlers are removed first, so if the next transition leads back to the same activity,
        /// as a retry may, it is subscribed only once. Logging the end happens here, while the
        /// current metadata still names the finished activity.
        /// </summary>
        private void CurrentActivityDone(object sender, StateEventArgs activityState)
        {
            var activity = CurrentActivity;
            UnRegisterActivityEventCallbacks(activity);
            LogActivityEnded(activityState.Purpose);

            // This check runs before the _terminating check, so a final activity ends the executor
            // even during a shutdown. A Restart or Terminated reason already set is kept.
            if (_currentActivityMetaData.IsFinalActivity)
            {
                switch (ExecutionDone)
                {
                    case ActivitiesExecutor.ExecutionDone.Restart:
                        break;
                    case ActivitiesExecutor.ExecutionDone.Terminated:
                        break;
                    default:
                        SetExecutionDoneReason();
                        break;
                }
                TerminateExecutor();
                return;
            }

            // Once a shutdown is requested, the outcome's transition is ignored.
            if (_terminating)
            {
                TerminateActivity();
                return;
            }

            // Each purpose type maps to the transition of the same kind, and any other purpose
            // throws.
            switch (activityState.Purpose)
            {
                case ActivitiesInterface.SuccessPurpose _:
                    GoToNextActivity(TransitionType.Success);
                    break;
                case ActivitiesInterface.FailurePurpose _:
                    GoToNextActivity(TransitionType.Failure);
                    break;
                case ActivitiesInterface.CancelPurpose _:
                    GoToNextActivity(TransitionType.Cancel);
                    break;
                case ActivitiesInterface.SkipPurpose _:
                    GoToNextActivity(TransitionType.Skip);
                    break;
                case ActivitiesInterface.RetryPurpose _:
                    GoToNextActivity(TransitionType.Retry);
                    break;
                default:
                    throw new InvalidOperationException(string.Format(Strings.DefaultMessage19, activityState.Purpose));
            }
        }

        /// <summary>
        /// A lookup failure is rethrown as InvalidOperationException naming the transition type and
        /// the activity captured before the lookup.
        /// </summary>
        private void GoToNextActivity(TransitionType type)
        {
            var currentActivity = CurrentActivity;
            try
            {
                _currentActivityMetaData = _stateMachine.GetNextActivity(_currentActivityMetaData.ActivityId, type);
            }
            catch (ArgumentException)
            {
                throw new InvalidOperationException(
                    string.Format(Strings.UnsupportedTransitionType, type, currentActivity.Name));
            }

            StartCurrentActivity();
        }

        /// <summary>
        /// Runs the state machine's shutdown activity if it has one, otherwise ends the executor at
        /// once.
        /// </summary>
        private void TerminateActivity()
        {
            var shutdownActivity = _stateMachine.ShutdownActivity;
            if (shutdownActivity != null)
            {
                _currentActivityMetaData = _stateMachine.ShutdownActivity;

                StartCurrentActivity();
                return;
            }
            TerminateExecutor();
        }

        /// <summary>
        /// Activity log events are passed on unchanged, with the executor as sender.
        /// </summary>
        private void CurrentActivityLoggableEvent(object sender, LoggableEventArgs e)
        {
            RaiseLoggableEvent(e);
        }

        private void RaiseLoggableEvent(LoggableEventArgs e)
        {
            // The delegate is copied to a local so a handler removed between the check and the
            // call cannot cause a null invocation.
            var logEvent = LoggableEvent;
            if(logEvent != null)
                logEvent(this, e);
        }

        private void RegisterActivityEventCallbacks(IActivity activity)
        {
            activity.Done += CurrentActivityDone;
            activity.LoggableEvent += CurrentActivityLoggableEvent;
        }

        private void UnRegisterActivityEventCallbacks(IActivity activity)
        {
            activity.Done -= CurrentActivityDone;
            activity.LoggableEvent -= CurrentActivityLoggableEvent;
        }

        /// <summary>
        /// Metadata is cleared before Done is raised, so a Done handler that calls Shutdown or
        /// Restart finds no activity, while one that calls Start begins a fresh run.
        /// </summary>
        private void TerminateExecutor()
        {
            _currentActivityMetaData = null;
            RaiseExecutionDoneEvent();
        }

        private void RaiseExecutionDoneEvent()
        {
            var doneEvent = Done;
            doneEvent?.Invoke(this, new ExecutorDoneEventArgs(ExecutionDone));
        }

        /// <summary>
        /// Raises the log event, then adds a trace entry. It reads the current metadata, so it must
        /// run while that still points at the activity being described.
        /// </summary>
        private void LogEvent(LoggingPurpose loggingPurpose, string message, LoggableEventArgs.Levels level)
        {
            InvokeLoggableEvent(message, level);
            switch (loggingPurpose)
            {
                case LoggingPurpose.ActivityStarted:
                    _activityTraceBuilder.RecordStart(CurrentActivity, _currentActivityMetaData.ActivityId);
                    break;
                case LoggingPurpose.ActivityEndedWithSuccess:
                    _activityTraceBuilder.RecordResult(CurrentActivity, ActivityTraceBuilder.ActivityResult.Success, _currentActivityMetaData.ActivityId);
                    break;
                case LoggingPurpose.ActivityEndedWithFailure:
                    _activityTraceBuilder.RecordResult(CurrentActivity, ActivityTraceBuilder.ActivityResult.Failure, _currentActivityMetaData.ActivityId);
                    break;
                case LoggingPurpose.ActivityEndedWithCancel:
                    _activityTraceBuilder.RecordResult(CurrentActivity, ActivityTraceBuilder.ActivityResult.Cancel, _currentActivityMetaData.ActivityId);
                    break;
                case LoggingPurpose.ActivityEndedWithSkip:
                    _activityTraceBuilder.RecordResult(CurrentActivity, ActivityTraceBuilder.ActivityResult.Skip, _currentActivityMetaData.ActivityId);
                    break;
                case LoggingPurpose.ActivityEndedWithRetry:
                    _activityTraceBuilder.RecordResult(CurrentActivity, ActivityTraceBuilder.ActivityResult.Retry, _currentActivityMetaData.ActivityId);
                    break;
                case LoggingPurpose.ActivityTerminated:
                    _activityTraceBuilder.RecordResult(CurrentActivity, ActivityTraceBuilder.ActivityResult.Terminated, _currentActivityMetaData.ActivityId);
                    break;
                default:
                    throw new ArgumentException(Strings.DefaultMessage17);
            }
        }

        /// <summary>
        /// This is the thread body; Run executes on the activity's own thread, not on the caller's.
        /// </summary>
        private void RunCurrentActivity()
        {
            CurrentActivity.Run();
        }
    }

    public class ExecutorDoneEventArgs : EventArgs
    {
        public ExecutorDoneEventArgs(ExecutionDone reason)
        {
            this.ExectionDoneReason = reason;
        }

        public ExecutionDone ExectionDoneReason { get; private set; }
    }
}
