using ActivitiesInterface;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Sets the result logged for the device: a success only when no step before it for this
    /// device failed, was skipped or was cancelled.
    /// </summary>
    public class AssignConfigurationResultActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public AssignConfigurationResultActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(AssignConfigurationResultActivity);

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _storage.ConfigurationResult = _storage.EarlierActivityFailed ? ConfigurationResult.Failure : ConfigurationResult.Success;
            InvokeDone(new SuccessPurpose());
        }
    }
}
