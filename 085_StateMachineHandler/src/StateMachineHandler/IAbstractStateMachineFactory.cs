using ActivitiesExecutor;
using WorkflowActivities.Storage;

namespace StateMachineHandler
{
    /// <summary>
    /// Defines an abstract factory to construct any state machine. This abstract factory interface defines a
    /// method that will be implemented by concrete factories in order to construct a state machine.
    /// 
    /// The State machine factories deliver a state machine containing the correct transitions switching the final
    /// states between success and failure which is dependent on the Using Statement.
    /// </summary>
    public interface IAbstractStateMachineFactory
    {
        /// <summary>
        /// Construct a new state machine
        /// </summary>
        /// <returns>A state machine</returns>
        StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings);

        /// <summary>
        /// Applies optional changes to a machine this factory already built. Implementations may
        /// leave it empty.
        /// </summary>
        void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput);
    }
}
