using ActivitiesExecutor;
using WorkflowActivities.Storage;

namespace StateMachineHandler
{
    /// <summary>
    /// A factory of one state machine of the Express flow (initialize, preparation, read or start).
    /// </summary>
    public interface IMultiOneExpressStateMachineFactory
    {
        StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings);

        void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput);
    }
}
