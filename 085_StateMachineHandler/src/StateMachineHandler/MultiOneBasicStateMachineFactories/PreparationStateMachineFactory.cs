/*
 * Builds the preparation workflow as four states keyed by string id. PrepareSystem is the start:
 * on success it hands over to ChooseAction, on retry it runs itself again, and on failure it goes
 * to FailStop. ChooseAction ends in Stop or FailStop. Stop and FailStop have no outgoing routes
 * and both count as final, with Stop also serving as the shutdown state. Every activity gets the
 * same storage object and waitForUserInput flag, so anything one activity records is visible to
 * the others through that storage.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class PreparationStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        /// <summary>
        /// These are the state ids. Every OnSuccess, OnFailure and OnRetry below names its target
        /// by one of these strings.
        /// </summary>
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string CHOOSE_ACTION = "ChooseAction";

        protected const string FAIL_STOP = "FailStop";
        protected const string STOP = "Stop";
        
        
        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            //Normal sequence.
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // ChooseAction sets only a success route (Stop) and a failure route (FailStop), with
            // no retry or cancel target.
            stateMachine.AddTransition(CHOOSE_ACTION, new Transition(new ChooseActionActivity(workflowStorage, waitForUserInput)) {OnSuccess = STOP, OnFailure = FAIL_STOP});

            //Failure handling - Shutting down.
            stateMachine.ShutdownActivityId = STOP;
            // Stop is both the shutdown state and a final state.
            stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            //Failure handling - Fail stop.
            stateMachine.AddTransition(FAIL_STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            //Preparation sequence.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage,
                waitForUserInput))
            {
                OnSuccess = CHOOSE_ACTION,
                OnFailure = FAIL_STOP,
                OnRetry = PREPARE_SYSTEM
            });
            
            // A failed preparation or choice ends the run in FailStop.
            stateMachine.FinalActivitiesIds = new List<string> { STOP, FAIL_STOP };
            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        {
            //Not used for this state machine factory.
        }
    }
}
