using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    public class PrintingActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public PrintingActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(PrintingActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
