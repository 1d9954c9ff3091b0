using System;
using ActivitiesInterface;
using Languages.Resources;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Generic
{
    /// <summary>
    /// Prepares a run: the catalogue databases must be there, and the communication manager is
    /// switched to the protocol of the run, so the communication steps reach its interface.
    /// </summary>
    public class PrepareSystemActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public PrepareSystemActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(PrepareSystemActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.CheckDatabase));
        }

        protected override void RunActivity()
        {
            if (!DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections())
            {
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.Error),
                    ComponentStrings.WorkflowCore_Activity_PrepareSystemActivity_DatabaseErrorOccured);
                InvokeLoggableEvent(ComponentStrings.WorkflowCore_Activity_PrepareSystemActivity_DatabaseErrorOccured, LoggableEventArgs.Levels.Error);
                FinishAsUnsuccessful();
                return;
            }

            _storage.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConnectInterface));
            _storage.CommunicationManager.SwitchToProtocol(_storage.CommunicationType);
            InvokeDone(new SuccessPurpose());
        }
    }
}
