using System;
using ActivitiesExecutor;
using CommLayerInterface;
using StateMachineHandler.WorkflowCliStateMachineFactories;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    /// <summary>
    /// Constructs a state machine for a certain workflow. A workflow could be for example identification of
    /// a device, or programming a device or even unknown. The unknown (default) workflow is used when
    /// no PrepareSystemActivity has been executed. The too general WorkflowStateMachineFactory constructs
    /// an instance of the real factory implementing IAbstractStateMachineFactory, to leave a look at these 
    /// specialized factories to see which state machine they are constructing.
    /// </summary>
    public class WorkflowStateMachineFactory
    {

        /// <summary>
        /// Set once in the constructor. Both public methods forward to it.
        /// </summary>
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;
            
        /// <summary>
        /// The checks run in priority order. An unknown workflow wins over any communication type,
        /// and Network is taken before the per-port switch. Example: UnknownWorkflow with Network
        /// gives the feature-file factory.
        /// </summary>
        public WorkflowStateMachineFactory(CommType commType, ExecutionDone executionDone, DeviceConfigurationMode deviceConfigurationMode)
        {
            if (executionDone == ExecutionDone.UnknownWorkflow)
            {
                _currentStateMachineFactory = new FeatureFileStateMachineFactory();
                return;
            }

            // The Network case returns early, so the switch below never sees it.
            if (commType == CommType.Network)
            {
                _currentStateMachineFactory = new SimpleStateMachineFactory();
                return;
            }
            switch (commType)
            {
                case CommType.ComPort:
                    // For ComPort the configuration mode picks between the mode One and mode Two
                    // RS232 machines; any other mode takes the mode One machine.
                    switch (deviceConfigurationMode)
                    {
                        case DeviceConfigurationMode.One:
                        default:
                            _currentStateMachineFactory = new DeviceConfigurationStateModifier();
                            break;
                        case DeviceConfigurationMode.Two:
                            _currentStateMachineFactory = new WorkflowStateMachineFactory2();
                            break;
                    }
                    break;
                case CommType.RealComPort:
                    // For RealComPort the mode picks the mode One or mode Two machine; any other
                    // mode takes the mode One machine.
                    switch (deviceConfigurationMode)
                    {
                        case DeviceConfigurationMode.One:
                        default:
                            _currentStateMachineFactory = new ModeAwareStateMachineFactory();
                            break;
                        case DeviceConfigurationMode.Two:
                            _currentStateMachineFactory = new DeviceWorkflowStateMachineFactory();
                            break;

                    }
                    break;
                case CommType.VComPort:
                    // VComPort ignores the configuration mode.
                    _currentStateMachineFactory = new VComPortStateMachineFactory();
                    break;
                // Any other communication type throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("commType", Strings.LocalizedMessage);
            }
        }
        /// <summary>
        /// Both methods must use the same factory instance, so modifications match the machine it
        /// built.
        /// </summary>
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
        }

        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }
    }
}
