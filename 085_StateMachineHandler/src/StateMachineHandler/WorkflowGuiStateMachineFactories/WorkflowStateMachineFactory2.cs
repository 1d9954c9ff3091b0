/*
 * Builds the GUI state machine that WorkflowStateMachineFactory selects for ComPort in
 * configuration mode Two. The run prepares the system, initializes communication, identifies the
 * device with the ComConsole profile, logs its properties, then finalizes communication and stops.
 * Every failure target is FINALIZE_COMMUNICATION, so communication is finalized on every path. Its
 * states and targets match DeviceConfigurationStateModifier, which serves the other ComPort modes.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Traceability.Activity;
using Utility;
using SystemControllerCommands.Commands.Devices;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    class WorkflowStateMachineFactory2 : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string STOP = "Stop";
        private const string IDENTIFY = "Identify";
        private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
        private const string TRACEABILITY = "Traceability";
        private const string PROGRAM_DEVICE = "ProgramDevice";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            // FINALIZE_COMMUNICATION and STOP are both final ids, because every failure lands on
            // FINALIZE_COMMUNICATION.
            var stateMachine = new StateMachine
            {
                StartActivityId = PREPARE_SYSTEM,
                ShutdownActivityId = STOP,
                FinalActivitiesIds = new List<string> { FINALIZE_COMMUNICATION, STOP }
            };
            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnFailure = FINALIZE_COMMUNICATION
                });
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = IDENTIFY,
                    OnFailure = FINALIZE_COMMUNICATION
                });
            // The identify transition is built in a local variable with the caller's
            // ignoreWarnings flag. If it fails, logging is skipped.
            var transitionIdentify = new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput,
           ignoreWarnings, ApplicationProfile.ComConsole))
            {
                OnSuccess = LOG_DEVICE_PROPERTIES,
                OnFailure = FINALIZE_COMMUNICATION
            };
            stateMachine.AddTransition(IDENTIFY, transitionIdentify);
            // The debug flag is taken from StateMachineBase.IsDebugMode() when the machine is
            // built.
            stateMachine.AddTransition(LOG_DEVICE_PROPERTIES,
                new Transition(new LogDevicePropertiesActivity(workflowStorage, new StateMachineBase().IsDebugMode()))
                {
                    // Both outcomes of logging lead to FINALIZE_COMMUNICATION.
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = FINALIZE_COMMUNICATION
                });
            // This uses the storage-only FinalizeCommunicationActivity constructor. Its single
            // success target is STOP.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage))
                {
                    OnSuccess = STOP
                });
            stateMachine.AddTransition(STOP, 
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so no state is added after construction.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
