using System;
using ActivitiesInterface;
using DevLayer.Activity;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The device is done: the user connects the next one and confirms, or cancels the run.
    /// </summary>
    public class DoneAndConnectNextDeviceActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public DoneAndConnectNextDeviceActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(DoneAndConnectNextDeviceActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(WaitForDeviceActionActivityStep), WaitForDeviceActionActivityStep.DoneAndWaitForDeviceLeave));
        }

        protected override void RunActivity()
        {
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }
            if (_storage.UserAction == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            // The next device starts without the outcomes of this one.
            _storage.EarlierActivityFailed = false;
            InvokeDone(new SuccessPurpose());
        }
    }
}
