using System;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Generic
{
    /// <summary>
    /// Ends a run: the outcome of the run is left in LastExitCode for the user interface and the
    /// interface the run talked through is disconnected. When the program closes, the
    /// communication services end with the run.
    /// </summary>
    public class StopActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public StopActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(StopActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(StopActivityStep), StopActivityStep.Stop));
        }

        protected override void RunActivity()
        {
            EndRun();
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// A run that had no failing step ends with Success; a failing step that left no exit code
        /// of its own is reported as a plain Failure.
        /// </summary>
        protected void EndRun()
        {
            if (!_storage.EarlierActivityFailed)
                _storage.LastExitCode = ExitCode.Success;
            else if (_storage.LastExitCode == ExitCode.Success)
                _storage.LastExitCode = ExitCode.Failure;

            _storage.CommunicationManager.GetCurrentCommunicationLayer?.Disconnect();
            if (_storage.ShuttingDown)
                _storage.CommunicationManager.StopServices();
        }
    }
}
