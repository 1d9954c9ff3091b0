using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    public class CalmeVioInputExporterActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public CalmeVioInputExporterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(CalmeVioInputExporterActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            throw new NotImplementedException();
        }
    }
}
