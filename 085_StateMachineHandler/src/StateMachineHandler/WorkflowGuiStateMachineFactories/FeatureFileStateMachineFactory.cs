/*
 * Builds the GUI state machine that WorkflowStateMachineFactory selects for
 * ExecutionDone.UnknownWorkflow. It prepares the system and then repeats feature file selection
 * until it succeeds, then stops.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using FeaturesHandler.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    class FeatureFileStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string SELECT_FEATURE_FILE = "SelectFeatureFile";
        /// <summary>
        /// The id string is "STOP" in upper case here, and it must match the ids used for the
        /// start, shutdown and final entries below.
        /// </summary>
        private const string STOP = "STOP";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine
            {
                StartActivityId = PREPARE_SYSTEM,
                ShutdownActivityId = STOP,
                FinalActivitiesIds = new List<string> {STOP}
            };
            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SELECT_FEATURE_FILE,
                    OnFailure = STOP
                });
            // Failure and cancel both re-run the selection under the same id. Success is the only
            // way out of this state.
            stateMachine.AddTransition(SELECT_FEATURE_FILE,
                new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP,
                    OnFailure = SELECT_FEATURE_FILE,
                    OnCancel = SELECT_FEATURE_FILE
                });
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so the machine stays as built.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
