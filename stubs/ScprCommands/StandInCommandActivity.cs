// Stand-in for the steps of another program that commands production machines. That program is
// not here, so each of its steps reports at once that its command is not available and ends as
// a failure.
using ActivitiesInterface;

namespace ScprCommands
{
    public abstract class StandInCommandActivity : Activity
    {
        protected StandInCommandActivity(IActivityContent activityContent, bool waitForUserInput, bool ignoreWarnings)
            : base(activityContent, waitForUserInput, ignoreWarnings)
        {
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            InvokeLoggableEvent(Name + ": command not available", LoggableEventArgs.Levels.Error);
            InvokeDone(new FailurePurpose());
        }
    }
}
