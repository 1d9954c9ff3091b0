/*
 * Builds the GUI state machine that WorkflowStateMachineFactory selects for RealComPort in
 * configuration mode One, or in any mode other than Two. The run prepares the system, initializes
 * communication, and identifies the device with the ComConsole profile. It then runs
 * SchedulerDesignerActivity, configures the Velvonix device, finalizes communication and stops. It
 * matches DeviceWorkflowStateMachineFactory except that ignoreWarnings also reaches the
 * configuration activity. Every failure target is STOP.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using ScprCommands;
using ScprCommands.ExecutionVelvonix;
using SystemControllerCommands.Commands.Devices;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    class ModeAwareStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string SCHEDULER_DESIGNER = "Scheduler designer";
        private const string CONFIGURE_VELVONIX_DEVICE = "Configure Velvonix device";
        private const string TRACEABILITY = "Traceability";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string STOP = "Stop";
        /// <summary>
        /// The id string is "Identify", even though the constant's name differs.
        /// </summary>
        private const string IDENTIFY_DEVICE = "Identify";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // STOP is the shutdown id and the only final id.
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
                    OnSuccess = IDENTIFY_DEVICE,
                    OnFailure = STOP
                });
            // Identification receives ignoreWarnings. If it fails, the run ends at STOP before the
            // designer.
            stateMachine.AddTransition(IDENTIFY_DEVICE,
                new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings,
                            ApplicationProfile.ComConsole))
                {
                    OnSuccess = SCHEDULER_DESIGNER,
                    OnFailure = STOP
                });
            stateMachine.AddTransition(SCHEDULER_DESIGNER,
                new Transition(new SchedulerDesignerActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CONFIGURE_VELVONIX_DEVICE,
                    OnFailure = STOP
                });
            // ignoreWarnings is passed to ConfigureVelvonixDeviceActivity as well as to
            // identification, so both steps see the same flag.
            stateMachine.AddTransition(CONFIGURE_VELVONIX_DEVICE,
                new Transition(new ConfigureVelvonixDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            // Finalizing is reached only after a successful configuration. Only its success target
            // is set.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP
                });
            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so no state is added or redirected after construction.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
