using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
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
            throw new NotImplementedException();
        }
    }
}
