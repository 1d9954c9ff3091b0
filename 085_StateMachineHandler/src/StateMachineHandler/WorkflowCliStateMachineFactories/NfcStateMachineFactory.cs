/*
 * Builds the console state machine that CliStateMachineFactory selects for RealComPort. The run
 * prepares the system, initializes communication, runs SchedulerDesignerActivity, configures the
 * Velvonix device, finalizes communication and stops. Each transition wraps a new activity on the
 * same WorkflowStorage instance. Every failure target is STOP, so a failure after communication
 * starts ends the run without FINALIZE_COMMUNICATION.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using ScprCommands;
using ScprCommands.ExecutionVelvonix;
using Traceability.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    class NfcStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string SCHEDULER_DESIGNER = "Scheduler designer";
        private const string CONFIGURE_VELVONIX_DEVICE = "Configure Velvonix device";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string STOP = "Stop";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // STOP is both the shutdown id and the only final id.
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
                    OnSuccess = SCHEDULER_DESIGNER,
                    OnFailure = STOP
                });
            // The designer follows INITIALIZE_COMMUNICATION directly. No device identification
            // step runs in this machine before it.
            stateMachine.AddTransition(SCHEDULER_DESIGNER,
                new Transition(new SchedulerDesignerActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CONFIGURE_VELVONIX_DEVICE,
                    OnFailure = STOP
                });
            // Device configuration is reached only after the designer succeeds.
            stateMachine.AddTransition(CONFIGURE_VELVONIX_DEVICE,
                new Transition(new ConfigureVelvonixDeviceActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            // Only a success target is set. Finalizing is reached only after a successful device
            // configuration.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            // STOP has no outgoing targets because it is the final activity.
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so the machine is used as GetStateMachine returned it.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
