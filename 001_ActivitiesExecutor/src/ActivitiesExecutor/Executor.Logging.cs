using ActivitiesInterface;

namespace ActivitiesExecutor
{
    public abstract partial class Executor
    {
        /// <summary>
        /// Logs and traces how the current activity ended. A purpose without a logging purpose is
        /// left to the caller, which rejects it.
        /// </summary>
        private void LogActivityEnded(IMessagePurpose purpose)
        {
            LoggingPurpose loggingPurpose;
            switch (purpose)
            {
                case SuccessPurpose _:
                    loggingPurpose = LoggingPurpose.ActivityEndedWithSuccess;
                    break;
                case FailurePurpose _:
                    loggingPurpose = LoggingPurpose.ActivityEndedWithFailure;
                    break;
                case SkipPurpose _:
                    loggingPurpose = LoggingPurpose.ActivityEndedWithSkip;
                    break;
                case RetryPurpose _:
                    loggingPurpose = LoggingPurpose.ActivityEndedWithRetry;
                    break;
                case CancelPurpose _:
                    loggingPurpose = LoggingPurpose.ActivityEndedWithCancel;
                    break;
                case TerminatedPurpose _:
                    loggingPurpose = LoggingPurpose.ActivityTerminated;
                    break;
                default:
                    return;
            }

            LogEvent(loggingPurpose,
                string.Format(Strings.DefaultMessage13, CurrentActivity.Name, _currentActivityMetaData.ActivityId, purpose.GetType().Name),
                LoggableEventArgs.Levels.Debug);
        }
    }
}
