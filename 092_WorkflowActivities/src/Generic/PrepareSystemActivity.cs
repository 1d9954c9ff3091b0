using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Generic
{
    public class PrepareSystemActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public PrepareSystemActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(PrepareSystemActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
