using System.Collections.Generic;
using ActivitiesExecutor;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    /// <summary>
    /// Builds the opening workflow: prepare the system, then let the user choose an action. The
    /// choice ends in Stop; a failed preparation or choice ends in FailStop.
    /// </summary>
    public class PreparationStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string CHOOSE_ACTION = "ChooseAction";

        protected const string FAIL_STOP = "FailStop";
        protected const string STOP = "Stop";
        
        
        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            // A run that failed before leaves its failure and its message behind; both are cleared
            // so that its error page does not stay over this run's choice, and this run's stop
            // reports this run's outcome.
            workflowStorage.EarlierActivityFailed = false;
            workflowStorage.StepAndGuiMessage = null;

            //Normal sequence.
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // A chosen action ends in Stop, while a failed choice goes to FailStop, which runs a
            // different stop activity.
            stateMachine.AddTransition(CHOOSE_ACTION, new Transition(new ChooseActionActivity(workflowStorage, waitForUserInput)) {OnSuccess = STOP, OnFailure = FAIL_STOP});

            //Failure handling - Shutting down.
            stateMachine.ShutdownActivityId = STOP;
            // Stop is both the shutdown state and a final state, so it has no outgoing
            // transitions.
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

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
            //Not used for this state machine factory.
        }
    }
}
