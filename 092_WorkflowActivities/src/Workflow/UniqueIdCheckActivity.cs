using System;
using ActivitiesInterface;
using Languages.Resources;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Refuses a device whose identifier is among those already configured.
    /// </summary>
    public class UniqueIdCheckActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public UniqueIdCheckActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(UniqueIdCheckActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(UniqueIdCheckActivityStep), UniqueIdCheckActivityStep.CheckUniqueId));
        }

        protected override void RunActivity()
        {
            var deviceIdentifier = _storage.ReadDevice.Node.NodeInfo.DeviceIdentifier;
            if (!_storage.UniqueDeviceIds.Contains(deviceIdentifier))
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var message = Languages.Languages.PrefixWithErrorNumber(ComponentStrings.WorkflowCore_Activity_UniqueIdCheckActivity_DeviceAlreadyConfigured);
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _storage.LastExitCode = ExitCode.Failure;
            _storage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(UniqueIdCheckActivityStep), UniqueIdCheckActivityStep.CheckUniqueId), message);
            FinishAsUnsuccessful();
        }
    }
}
