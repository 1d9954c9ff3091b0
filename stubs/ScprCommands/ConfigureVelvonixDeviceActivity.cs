// Stand-in for ScprCommands.ExecutionVelvonix.ConfigureVelvonixDeviceActivity of another program
// (see ScprCommands.StandInCommandActivity).
using ActivitiesInterface;

namespace ScprCommands.ExecutionVelvonix
{
    public class ConfigureVelvonixDeviceActivity : StandInCommandActivity
    {
        public ConfigureVelvonixDeviceActivity(IActivityContent activityContent, bool waitForUserInput, bool ignoreWarnings = false)
            : base(activityContent, waitForUserInput, ignoreWarnings)
        {
        }

        public override string Name => nameof(ConfigureVelvonixDeviceActivity);
    }
}
