/*
 * Builds a GUI schedule state machine that prepares the system, initializes communication, runs
 * traceability, then loads, checks and executes a schedule file before finalizing communication
 * and stopping. ModifyStateMachine reads WorkflowStorage.DaliFactoryNew, and when it is true adds
 * a DaliFactoryNew state and redirects ExecuteSchedule's success to it. The two methods are meant
 * to run in that order on the same machine. Each state wraps a new activity sharing the same
 * WorkflowStorage instance and waitForUserInput flag.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using CommLayerInterface;
using Scheduler.Activity;
using ScprCommands;
using ScprCommands.ExecutionVelvonix;
using SystemControllerCommands.Commands.Devices;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    class DaliFactoryNewStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string STOP = "Stop";
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string TRACEABILITY = "Traceability";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string EXECUTE_SCHEDULE = "ExecuteSchedule";
        private const string DALI_FACTORY_NEW = "DaliFactoryNew";
        private const string LOAD_SCHEDULE = "LoadSchedule";
        private const string CHECK_SCHEDULE = "CheckSchedule";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            // STOP is the shutdown id and the only final id. Every failure target below leads
            // directly to it.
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
                    OnSuccess = LOAD_SCHEDULE,
                    OnFailure = STOP
                });
            // Loading, checking and executing the schedule form a chain. A failure anywhere in it
            // ends at STOP without FINALIZE_COMMUNICATION.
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
            // ExecuteSchedule initially leads to FINALIZE_COMMUNICATION on success. This is the
            // target ModifyStateMachine can replace.
            var transitionExecuteSchedule = new Transition(
                new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = STOP
            };
            stateMachine.AddTransition(EXECUTE_SCHEDULE, transitionExecuteSchedule);
            // Only a success target is set for finalizing, and it leads to STOP.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            // STOP has no outgoing targets.
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));
            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            // If the flag is false the method changes nothing, and the route stays
            // ExecuteSchedule, FinalizeCommunication, Stop.
            var daliFactoryNew = workflowStorage.DaliFactoryNew;
            if (daliFactoryNew)
            {
                // The added state finalizes communication on success and stops on failure. The
                // finalize step therefore runs after DaliFactoryNew only when DaliFactoryNew
                // succeeds.
                stateMachine.AddTransition(DALI_FACTORY_NEW,
                    new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
                    {
                        OnSuccess = FINALIZE_COMMUNICATION,
                        OnFailure = STOP
                    });
                // The redirect needs the EXECUTE_SCHEDULE state from GetStateMachine and the
                // DALI_FACTORY_NEW state added just above. With the flag true, the success route
                // becomes ExecuteSchedule, DaliFactoryNew, FinalizeCommunication, Stop.
                stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnSuccess, DALI_FACTORY_NEW);
            }
        }
    }
}
