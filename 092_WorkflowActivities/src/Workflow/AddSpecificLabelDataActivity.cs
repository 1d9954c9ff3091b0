using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The hand-off where the user enters the text added to every label of the batch
    /// (SpecificLabelData) and confirms it, or cancels.
    /// </summary>
    public class AddSpecificLabelDataActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public AddSpecificLabelDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(AddSpecificLabelDataActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AddSpecificLabelData));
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
            if (_storage.UserAction == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
