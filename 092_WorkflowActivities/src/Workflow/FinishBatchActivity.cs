using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Shows the user the batch is finished and clears its count; the next batch begins with the
    /// user choosing a settings file again.
    /// </summary>
    public class FinishBatchActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public FinishBatchActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(FinishBatchActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(BatchActivityStep), BatchActivityStep.BatchFinished));
        }

        protected override void RunActivity()
        {
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }

            _storage.BatchProgress = 0;
            _storage.FirstTimeOrBatchCanceled = true;
            InvokeDone(new SuccessPurpose());
        }
    }
}
