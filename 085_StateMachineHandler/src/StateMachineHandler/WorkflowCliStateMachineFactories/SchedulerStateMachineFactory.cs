/*
 * Builds the console schedule state machine that CliStateMachineFactory selects for VComPort when
 * SchedulerFileLocation is set. The run prepares the system, initializes communication, runs
 * traceability, then loads, checks and executes the schedule before finalizing communication.
 * ModifyStateMachine then optionally inserts a DaliFactoryNew step after the schedule. It must be
 * called on a machine that this class's GetStateMachine returned, because it rewires
 * EXECUTE_SCHEDULE by id.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using Scheduler.Activity;
using Traceability.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    class SchedulerStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string TRACEABILITY = "Traceability";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string STOP = "Stop";
        private const string EXECUTE_SCHEDULE = "ExecuteSchedule";
        private const string DALI_FACTORY_NEW = "DaliFactoryNew";
        private const string LOAD_SCHEDULE = "LoadSchedule";
        private const string CHECK_SCHEDULE = "CheckSchedule";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            // No ShutdownActivityId is set here. STOP is the only final id.
            var stateMachine = new StateMachine
            {
                StartActivityId = PREPARE_SYSTEM,
                FinalActivitiesIds = new List<string> { STOP }
            };
            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(
                    new PrepareSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                new Transition(
                    new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = TRACEABILITY,
                    OnFailure = STOP
                });
            stateMachine.AddTransition(TRACEABILITY, 
                new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = LOAD_SCHEDULE,
                    OnFailure = STOP
                });
            // Load, check and execute run as a chain. A failure in any of them goes to STOP
            // without FINALIZE_COMMUNICATION.
            stateMachine.AddTransition(LOAD_SCHEDULE,
                new Transition(new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CHECK_SCHEDULE,
                    OnFailure = STOP
                });
            stateMachine.AddTransition(CHECK_SCHEDULE,
                new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = EXECUTE_SCHEDULE,
                    OnFailure = STOP
                });
            // ExecuteSchedule's success target is FINALIZE_COMMUNICATION here. ModifyStateMachine
            // may redirect it later by id.
            var transitionExecuteSchedule = new Transition(
                new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = STOP
            };
            stateMachine.AddTransition(EXECUTE_SCHEDULE, transitionExecuteSchedule);
            // Only a success target is set for finalizing.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(
                    new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            // When WorkflowStorage.DaliFactoryNew is false, nothing is added and the machine keeps
            // its original route.
            var daliFactoryNew = workflowStorage.DaliFactoryNew;
            if (daliFactoryNew)
            {
                // The new state uses the fully qualified
                // WorkflowActivities.Workflow.DaliFactoryNewActivity. With the flag true the route
                // becomes ExecuteSchedule, DaliFactoryNew, FinalizeCommunication, Stop; with the
                // flag false it stays ExecuteSchedule, FinalizeCommunication, Stop.
                stateMachine.AddTransition(DALI_FACTORY_NEW,
                    new Transition(
                        new WorkflowActivities.Workflow.DaliFactoryNewActivity(workflowStorage, waitForUserInput))
                    {
                        OnSuccess = FINALIZE_COMMUNICATION,
                        OnFailure = STOP
                    });
                // DALI_FACTORY_NEW is added before the redirect so the new target already exists.
                // EXECUTE_SCHEDULE must already be registered by GetStateMachine for this call to
                // find it.
                stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnSuccess, DALI_FACTORY_NEW);
            }
        }

    }
}
