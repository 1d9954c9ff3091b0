/*
 * Reuses the device-leave waiting behavior of its base class under its own name, with its own
 * reset. The reset sets the step to WaitForActionOnDevice, initializes the communication proxy and
 * clears Canceling, so a cancel left over from a previous run does not carry into the next.
 */
using CommLayerInterface;


using Languages;

using System;

using ActivitiesInterface;
namespace DevLayer.Activity
{
    public class DoneAndWaitForDeviceToStartActivity : DoneAndWaitForDeviceLeaveActivity
    {
        public DoneAndWaitForDeviceToStartActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        public override string Name
        {
            get { return Strings.WorkflowComponent_Activity_DoneAndWaitForDeviceToStart; }
        }

        protected override void ResetActivity()
        {
            ActivityContent.SetCurrentStep(Enum.GetName(typeof(WaitForDeviceActionActivityStep), WaitForDeviceActionActivityStep.WaitForActionOnDevice));
            InitializeCommProxy();
            Canceling = false;
        }
    }
}
