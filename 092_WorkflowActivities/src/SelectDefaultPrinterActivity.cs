using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    public class SelectDefaultPrinterActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public SelectDefaultPrinterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(SelectDefaultPrinterActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
