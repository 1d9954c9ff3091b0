using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneBasic
{
    public class MultiOneBasicStopActivity : Activity
    {
        private readonly MultiOneBasicStorage _storage;

        public MultiOneBasicStopActivity(MultiOneBasicStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(MultiOneBasicStopActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
