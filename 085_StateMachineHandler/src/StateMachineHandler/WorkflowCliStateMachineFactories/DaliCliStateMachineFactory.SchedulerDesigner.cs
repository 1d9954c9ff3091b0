/*
 * Builds a console state machine that prepares the system, initializes communication and runs
 * traceability. It then selects a feature file and runs FieldParameterActivity, then
 * SchedulerDesignerActivity, before finalizing communication. GetStateMachine registers one
 * transition per state id, and each transition wraps a new activity that gets the same
 * WorkflowStorage instance and waitForUserInput flag. ModifyStateMachine leaves the machine as
 * built.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Traceability.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    class DaliCliStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string SCHEDULER_DESIGNER = "Scheduler designer";
        private const string TRACEABILITY = "Traceability";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string SELECTING_FEATURE_FILE = "Selecting feature file";
        private const string FIELD_PARAMETER = "Field parameter";
        private const string STOP = "Stop";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            // PREPARE_SYSTEM is the entry point, and STOP is both the shutdown id and the only
            // final id. Every failure target below is STOP, except the file selection step, which
            // loops on itself.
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
            // A failed selection runs OpenFileActivity again under the same id. Cancelling skips
            // FIELD_PARAMETER and jumps straight to SCHEDULER_DESIGNER.
            stateMachine.AddTransition(SELECTING_FEATURE_FILE,
                new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FIELD_PARAMETER,
                    OnFailure = SELECTING_FEATURE_FILE,
                    OnCancel = SCHEDULER_DESIGNER
                });
            stateMachine.AddTransition(FIELD_PARAMETER,
                new Transition(new FieldParameterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SCHEDULER_DESIGNER,
                    OnFailure = STOP
                });
            // On the full success path the order is PrepareSystem, InitializeCommunication,
            // Traceability, Selecting feature file, Field parameter, Scheduler designer,
            // FinalizeCommunication, Stop.
            stateMachine.AddTransition(SCHEDULER_DESIGNER,
                new Transition(new SchedulerDesignerActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            // Only a success target is set for the finalize step, and it leads to STOP.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            // STOP gets no targets because it is the listed final activity.
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so the machine is used exactly as GetStateMachine built it.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
