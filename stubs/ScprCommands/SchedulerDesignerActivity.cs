// Stand-in for ScprCommands.SchedulerDesignerActivity of another program (see StandInCommandActivity).
using ActivitiesInterface;

namespace ScprCommands
{
    public class SchedulerDesignerActivity : StandInCommandActivity
    {
        public SchedulerDesignerActivity(IActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput, false)
        {
        }

        public override string Name => nameof(SchedulerDesignerActivity);
    }
}
