using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneExpress
{
    public class ExpressGenerateLabelImageActivity : Activity
    {
        private readonly MultiOneExpressStorage _storage;

        public ExpressGenerateLabelImageActivity(MultiOneExpressStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(ExpressGenerateLabelImageActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
