/*
 * Builds a console state machine that prepares the system, initializes communication, and
 * identifies the device with the ComConsole profile. It then runs SchedulerDesignerActivity,
 * configures the Velvonix device, finalizes communication and stops. Its states match
 * NfcStateMachineFactory, with an IDENTIFY state added between communication setup and the
 * designer. Each activity gets the same WorkflowStorage instance and waitForUserInput flag. Every
 * failure target is STOP, which skips FINALIZE_COMMUNICATION.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using ScprCommands;
using ScprCommands.ExecutionVelvonix;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    class ProgramRealDeviceRemoteStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string SCHEDULER_DESIGNER = "Scheduler designer";
        private const string CONFIGURE_VELVONIX_DEVICE = "Configure Velvonix device";
        private const string IDENTIFY = "Identify";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string STOP = "Stop";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // STOP is the shutdown id and the only final id. FINALIZE_COMMUNICATION is not a final
            // state here.
            var stateMachine = new StateMachine
            {
                StartActivityId = PREPARE_SYSTEM,
                ShutdownActivityId = STOP,
                FinalActivitiesIds = new List<string> { STOP }
            };
            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = IDENTIFY,
                    OnFailure = STOP
                });
            // Identification passes through the caller's ignoreWarnings flag. If it fails, the
            // designer and the configuration do not run.
            stateMachine.AddTransition(IDENTIFY,
                new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings,
                    ApplicationProfile.ComConsole))
                {
                    OnSuccess = SCHEDULER_DESIGNER,
                    OnFailure = STOP
                });
            // The designer runs only for a device that has been identified successfully.
            stateMachine.AddTransition(SCHEDULER_DESIGNER,
                new Transition(new SchedulerDesignerActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CONFIGURE_VELVONIX_DEVICE,
                    OnFailure = STOP
                });
            // This ConfigureVelvonixDeviceActivity is built without ignoreWarnings.
            // ModeAwareStateMachineFactory passes that flag here.
            stateMachine.AddTransition(CONFIGURE_VELVONIX_DEVICE,
                new Transition(new ConfigureVelvonixDeviceActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            // Only a success target is set for the finalize step.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            // STOP is added without targets because it ends the run.
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing; no state is added or redirected after construction.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
