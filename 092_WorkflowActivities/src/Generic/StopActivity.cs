using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Generic
{
    public class StopActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public StopActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(StopActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
