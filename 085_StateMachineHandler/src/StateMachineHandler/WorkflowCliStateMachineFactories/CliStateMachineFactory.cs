using ActivitiesExecutor;
using CommLayerInterface;
using DevLayer.DevicesHandling;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using System.ComponentModel;
using StateMachineHandler.WorkflowGuiStateMachineFactories;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    /// <summary>
    /// Constructs a state machine for a certain workflow. A workflow could be for example identification of
    /// a device, or programming a device.
    /// Too general CliStateMachineFactory that constructs the real implementation based on the workflow storage.
    /// Examples to have a look at are for example IdentifyStateMachineFactory
    /// and DaliCliStateMachineFactory
    /// </summary>
    public class CliStateMachineFactory
    {
        /// <summary>
        /// Chosen in the constructor from the workflow storage and reused by both methods.
        /// </summary>
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;
        public CliStateMachineFactory(WorkflowStorage workflowStorage)
        {
            // IdentifyOnly takes precedence over the communication type.
            if (workflowStorage.IdentifyOnly)
            {
                _currentStateMachineFactory = new IdentifyStateMachineFactory();
                return;
            }
            switch (workflowStorage.CommunicationType)
            {
                case CommType.VComPort:
                    // With a null or empty scheduler file location the interactive designer flow
                    // is used. Any non-empty path selects the schedule-file flow.
                    if (string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation))
                        _currentStateMachineFactory = new DaliCliStateMachineFactory();
                    else
                        _currentStateMachineFactory = new SchedulerStateMachineFactory();
                    break;
                case CommType.RealComPort:
                    _currentStateMachineFactory = new NfcStateMachineFactory();
                    break;
                case CommType.ComPort:
                    _currentStateMachineFactory = new RS232ProgramWorkflowDeviceStateMachineFactory();
                    break;
                // Unknown is listed only to make explicit that it throws like any unlisted value.
                // The exception reports the numeric enum value.
                case CommType.Unknown:
                default:
                    throw new InvalidEnumArgumentException(Strings.LocalizedMessage, (int) workflowStorage.CommunicationType,
                        typeof (CommType));
            }
        }
        /// <summary>
        /// Callers build with GetStateMachine first, then pass that machine to ModifyStateMachine.
        /// </summary>
        public ActivitiesExecutor.StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
        }

        public void ModifyStateMachine(ActivitiesExecutor.StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }
    }
}
