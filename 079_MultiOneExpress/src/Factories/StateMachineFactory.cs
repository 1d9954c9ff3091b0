/*
 * Picks a state machine factory once, when constructed, based on the basic user action. Building
 * and modifying state machines are then handed to that factory, so both calls always use the same
 * choice.
 */
using ActivitiesExecutor;
using WorkflowActivities.Storage;
using ActivitiesInterface;
using StateMachineHandler;
using StateMachineHandler.MultiOneExpressStateMachineFactories;

namespace MultiOneExpress.Factories
{
  internal class StateMachineFactory
  {
    private readonly IMultiOneExpressStateMachineFactory _currentStateMachineFactory;

    public StateMachineFactory(BasicUserAction userAction)
    {
      if (userAction == BasicUserAction.Initialize)
      {
        _currentStateMachineFactory = new InitializeStateMachineFactory();
      }
      else if (userAction == BasicUserAction.Read)
      {
        _currentStateMachineFactory = new ReadActionStateMachineFactory();
      }
      else if (userAction == BasicUserAction.Start)
      {
        _currentStateMachineFactory = new StartActionStateMachineFactory();
      }
      else
      {
        _currentStateMachineFactory = new PreparationStateMachineFactory();
      }
    }

    public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
      return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
    }

    /// <summary>
    /// ExecutorFactory calls this right after GetStateMachine, passing the same storage and the
    /// machine just built.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
    {
      _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
    }
  }
}
