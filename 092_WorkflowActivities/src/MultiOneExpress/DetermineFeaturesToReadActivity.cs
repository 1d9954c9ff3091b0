using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneExpress
{
    public class DetermineFeaturesToReadActivity : Activity
    {
        private readonly MultiOneExpressStorage _storage;

        public DetermineFeaturesToReadActivity(MultiOneExpressStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(DetermineFeaturesToReadActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
