// Stand-in for ScprCommands.FieldParameterActivity of another program (see StandInCommandActivity).
using ActivitiesInterface;

namespace ScprCommands
{
    public class FieldParameterActivity : StandInCommandActivity
    {
        public FieldParameterActivity(IActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput, false)
        {
        }

        public override string Name => nameof(FieldParameterActivity);
    }
}
