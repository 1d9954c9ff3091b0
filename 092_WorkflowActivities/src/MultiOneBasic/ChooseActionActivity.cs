using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// The hand-off where the user picks what to do next: the user interface sets BasicUserAction
    /// to Read or Start and then answers through UserAction. The run that follows is built for the
    /// chosen action; an answer without a choice fails.
    /// </summary>
    public class ChooseActionActivity : Activity
    {
        private readonly MultiOneBasicStorage _storage;

        public ChooseActionActivity(MultiOneBasicStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(ChooseActionActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(ChooseActionActivityStep), ChooseActionActivityStep.ChooseAction));
        }

        protected override void RunActivity()
        {
            // Without a user the action must have been chosen before the run.
            if (WaitForUserInput)
                WaitForUserToCompleteInteraction();

            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }

            if (_storage.BasicUserAction == BasicUserAction.Read || _storage.BasicUserAction == BasicUserAction.Start)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            _storage.LastExitCode = ExitCode.FailureByUser;
            _storage.SetCurrentStep(Enum.GetName(typeof(ChooseActionActivityStep), ChooseActionActivityStep.NoActionChosen));
            InvokeDone(new FailurePurpose());
        }
    }
}
