using System;
using ActivitiesInterface;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// Ends a read or write run of the Basic and Express flows. Waiting for user input, the result
    /// of the run stays shown until the user goes on, so the next run does not start on the same
    /// device by itself; Stop, the answer to an error, goes back to the choice. When the program
    /// closes it waits for no one.
    /// </summary>
    public class MultiOneBasicStopActivity : StopActivity
    {
        private readonly MultiOneBasicStorage _storage;

        public MultiOneBasicStopActivity(MultiOneBasicStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(MultiOneBasicStopActivity);

        protected override void RunActivity()
        {
            EndRun();

            if (WaitForUserInput && !_storage.ShuttingDown)
            {
                _storage.SetCurrentStep(Enum.GetName(typeof(StopActivityStep), StopActivityStep.AwaitUserToAcknowledgeResult));
                WaitForUserToCompleteInteraction();
                if (_storage.UserAction == UserAction.Cancel)
                    _storage.BasicUserAction = BasicUserAction.ReadWrite;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
