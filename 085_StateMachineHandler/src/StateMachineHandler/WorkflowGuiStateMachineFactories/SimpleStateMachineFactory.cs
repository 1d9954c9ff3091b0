/*
 * Builds the GUI state machine that WorkflowStateMachineFactory selects for CommType.Network. This
 * happens after the unknown-workflow check and before the switch on communication type. The run
 * prepares the system, initializes communication and runs traceability, then selects a feature
 * file and field parameters. After that it runs SchedulerDesignerActivity, configures the Velvonix
 * device, finalizes communication and stops. Every transition wraps a new activity built on the
 * same WorkflowStorage instance and waitForUserInput flag.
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

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    class SimpleStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string SCHEDULER_DESIGNER = "Scheduler designer";
        private const string CONFIGURE_VELVONIX_DEVICE = "Configure Velvonix device";
        private const string TRACEABILITY = "Traceability";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string SELECTING_FEATURE_FILE = "Selecting feature file";
        private const string FIELD_PARAMETER = "Field parameter";
        private const string STOP = "Stop";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // STOP is the shutdown id and the only final id.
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
                    OnSuccess = TRACEABILITY,
                    OnFailure = STOP
                });
            stateMachine.AddTransition(TRACEABILITY,
                new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SELECTING_FEATURE_FILE,
                    OnFailure = STOP
                });
            // A failed selection retries the same state. Cancelling skips FIELD_PARAMETER and
            // continues at SCHEDULER_DESIGNER.
            stateMachine.AddTransition(SELECTING_FEATURE_FILE,
                new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FIELD_PARAMETER,
                    OnFailure = SELECTING_FEATURE_FILE,
                    OnCancel = SCHEDULER_DESIGNER
                });
            // Field parameters are collected only after a successful file selection.
            stateMachine.AddTransition(FIELD_PARAMETER,
                new Transition(new FieldParameterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SCHEDULER_DESIGNER,
                    OnFailure = STOP
                });
            // The designer is reached from either FIELD_PARAMETER success or file selection
            // cancel.
            stateMachine.AddTransition(SCHEDULER_DESIGNER,
                new Transition(new SchedulerDesignerActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CONFIGURE_VELVONIX_DEVICE,
                    OnFailure = STOP
                });
            // On the full success path the order is PrepareSystem, InitializeCommunication,
            // Traceability, Selecting feature file, Field parameter, Scheduler designer, Configure
            // Velvonix device, FinalizeCommunication, Stop.
            stateMachine.AddTransition(CONFIGURE_VELVONIX_DEVICE,
                new Transition(new ConfigureVelvonixDeviceActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            // Only a success target is set, and it leads to STOP.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            stateMachine.AddTransition(STOP, 
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so the machine stays as GetStateMachine built it.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
