using ActivitiesExecutor;
using WorkflowActivities.Storage;

namespace StateMachineHandler
{
    /// <summary>
    /// A factory of one state machine of the Basic flow (preparation, read or start).
    /// </summary>
    public interface IMultiOneBasicStateMachineFactory
    {
        StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings);

        void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput);
    }
}
