/*
 * Executor variants that differ only in the ExecutionDone value their SetExecutionDoneReason
 * override stores. WorkflowExecutor leaves the value as it is, while each subclass overwrites it
 * with a fixed reason.
 */
using ActivitiesExecutor;

namespace StateMachineHandler
{
    public class WorkflowExecutor : Executor
    {
        public WorkflowExecutor(StateMachine stateMachine) : base(stateMachine)
        {
        }

        /// <summary>
        /// Starts with the reason the run before ended with, which a plain run then reports.
        /// </summary>
        public WorkflowExecutor(StateMachine stateMachine, ExecutionDone executionDone) : base(stateMachine)
        {
            ExecutionDone = executionDone;
        }

        /// <summary>
        /// Left empty so that ExecutionDone keeps whatever the constructor set, or its default.
        /// </summary>
        protected override void SetExecutionDoneReason()
        {
        }
    }

    public class WorkflowInitializeExecutor : WorkflowExecutor
    {
        public WorkflowInitializeExecutor(StateMachine stateMachine) : base(stateMachine)
        {
        }

        protected override void SetExecutionDoneReason()
        {
            // Initialization always reports Completed.
            ExecutionDone = ExecutionDone.Completed;
        }
    }

    public class WorkflowPreSingleShotExecutor : WorkflowExecutor
    {
        public WorkflowPreSingleShotExecutor(StateMachine stateMachine) : base(stateMachine)
        {
        }

        protected override void SetExecutionDoneReason()
        {
            // The pre-single-shot step always reports Cancel.
            ExecutionDone = ExecutionDone.Cancel;
        }
    }

    public class WorkflowSingleShotExecutor : WorkflowExecutor
    {
        public WorkflowSingleShotExecutor(StateMachine stateMachine) : base(stateMachine)
        {
        }

        protected override void SetExecutionDoneReason()
        {
            // A single-shot run always reports SingleShot.
            ExecutionDone = ExecutionDone.SingleShot;
        }
    }
}
