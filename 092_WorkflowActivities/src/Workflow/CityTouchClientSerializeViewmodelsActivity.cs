using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    public class CityTouchClientSerializeViewmodelsActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public CityTouchClientSerializeViewmodelsActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(CityTouchClientSerializeViewmodelsActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
