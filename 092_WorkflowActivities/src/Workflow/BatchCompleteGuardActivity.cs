using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Succeeds once the batch holds as many finished devices as the user asked for; until then it
    /// fails, which leads on to the next device.
    /// </summary>
    public class BatchCompleteGuardActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public BatchCompleteGuardActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(BatchCompleteGuardActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            if (_storage.BatchProgress >= _storage.BatchSize)
                InvokeDone(new SuccessPurpose());
            else
                InvokeDone(new FailurePurpose());
        }
    }
}
