using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    public class ValidateDirectPrinterActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public ValidateDirectPrinterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(ValidateDirectPrinterActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
