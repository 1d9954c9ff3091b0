using System;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using Languages.Resources;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// When the workflow asks for it, resets the devices on the DALI bus to their reset values and
    /// removes their short addresses, so they leave as new.
    /// </summary>
    public class DaliFactoryNewActivity : Activity
    {
        private readonly WorkflowStorage _storage;
        private DaliDiscoverProxy _daliDiscoverProxy;

        public DaliFactoryNewActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(DaliFactoryNewActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(DaliFactoryNewActivityStep), DaliFactoryNewActivityStep.ResetDevices));
        }

        protected override void RunActivity()
        {
            if (!_storage.DaliFactoryNew)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            _daliDiscoverProxy = new DaliDiscoverProxy(_storage.CommunicationManager);
            _daliDiscoverProxy.CompleteResetDone += CompleteResetDone;
            _daliDiscoverProxy.CompleteReset();
        }

        private void CompleteResetDone(object sender, BooleanResultEventArgs e)
        {
            _daliDiscoverProxy.CompleteResetDone -= CompleteResetDone;
            if (e.Success)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            _storage.LastExitCode = ExitCode.Failure;
            _storage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(DaliFactoryNewActivityStep), DaliFactoryNewActivityStep.ResetDevices),
                Languages.Languages.PrefixWithErrorNumber(ComponentStrings.WorkflowCore_Activity_DaliFactoryNewActivity_ResetFailure));
            FinishAsUnsuccessful();
        }
    }
}
