using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneBasic
{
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
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
