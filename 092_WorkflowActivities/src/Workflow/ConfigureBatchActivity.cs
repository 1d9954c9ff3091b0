using System;
using ActivitiesInterface;
using Languages.Resources;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Takes the batch size the user entered in the storage and starts counting the batch.
    /// </summary>
    public class ConfigureBatchActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public ConfigureBatchActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(ConfigureBatchActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(BatchActivityStep), BatchActivityStep.WaitForUserToEnterBatchSize));
        }

        protected override void RunActivity()
        {
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }
            // A cancelled batch lets the user browse for a settings file again.
            if (_storage.UserAction == UserAction.Cancel)
            {
                _storage.FirstTimeOrBatchCanceled = true;
                InvokeDone(new CancelPurpose());
                return;
            }
            if (_storage.BatchSize == 0)
            {
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(BatchActivityStep), BatchActivityStep.AwaitUserToAcknowledgeError),
                    Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.ProjectFileValidation_Activity_InvalidBatchSize));
                FinishAsUnsuccessful();
                return;
            }

            _storage.BatchProgress = 0;
            InvokeDone(new SuccessPurpose());
        }
    }
}
