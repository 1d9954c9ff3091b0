// Stand-in for SystemControllerCommands.Commands.Devices.ProgramRS232WorkflowDeviceActivity of
// another program (see ScprCommands.StandInCommandActivity).
using ActivitiesInterface;
using ScprCommands;

namespace SystemControllerCommands.Commands.Devices
{
    public class ProgramRS232WorkflowDeviceActivity : StandInCommandActivity
    {
        public ProgramRS232WorkflowDeviceActivity(IActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput, false)
        {
        }

        public override string Name => nameof(ProgramRS232WorkflowDeviceActivity);
    }
}
