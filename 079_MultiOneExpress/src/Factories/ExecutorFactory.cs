/*
 * Builds the executor that runs a workflow. A state machine is chosen by the storage's user
 * action, built with waiting for user input on and warnings not ignored, then modified, and
 * wrapped in an executor.
 */
using ActivitiesExecutor;
using MultiOneExpress.Factories;
using WorkflowActivities.Storage;
using StateMachineHandler;

namespace MultiOneExpress.Factories
{
  internal class ExecutorFactory
  {
    public WorkflowExecutor GetExecutor(MultiOneExpressStorage workflowStorage, bool startup = false, ExecutionDone executionDone = ExecutionDone.Success)
    {
      var stateMachineFactory = new StateMachineFactory(workflowStorage.BasicUserAction);
      var stateMachine = stateMachineFactory.GetStateMachine(workflowStorage, true, false);
      stateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, true);

      // At startup an initialize executor is returned, and executionDone is not used.
      if (startup)
      {
        return new WorkflowInitializeExecutor(stateMachine);
      }

      return new WorkflowExecutor(stateMachine, executionDone);
    }
  }
}
