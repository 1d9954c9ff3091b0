/*
 * Builds the identify-only console state machine, which CliStateMachineFactory selects when
 * WorkflowStorage.IdentifyOnly is true, before the communication type is checked. The run prepares
 * the system, initializes communication, identifies the device with the ComConsole profile, logs
 * its properties, then finalizes communication and stops. Every failure target is
 * FINALIZE_COMMUNICATION, so the finalize step runs on every path, even when PrepareSystem fails.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using StateMachineHandler.WorkflowGuiStateMachineFactories;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    class IdentifyStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string STOP = "Stop";
        private const string IDENTIFY = "Identify";
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput,
            bool ignoreWarnings)
        {
            // FINALIZE_COMMUNICATION is listed as a final activity alongside STOP because every
            // failure lands on it.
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
            // The identify transition is built in a local variable before it is registered. It
            // passes through the caller's ignoreWarnings flag.
            var transitionIdentify = new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput,
                ignoreWarnings, ApplicationProfile.ComConsole))
            {
                OnSuccess = LOG_DEVICE_PROPERTIES,
                OnFailure = FINALIZE_COMMUNICATION
            };
            stateMachine.AddTransition(IDENTIFY, transitionIdentify);
            // The flag comes from a fresh StateMachineBase's IsDebugMode(), which is true for the
            // Debug, ComConsole, ComGui, DeviceIdentification and DaliFactoryNew profiles.
            stateMachine.AddTransition(LOG_DEVICE_PROPERTIES,
                new Transition(new LogDevicePropertiesActivity(workflowStorage, new StateMachineBase().IsDebugMode()))
                {
                    // Logging leads to FINALIZE_COMMUNICATION whatever its result, so a logging
                    // failure does not change the path.
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = FINALIZE_COMMUNICATION
                });
            // This uses the FinalizeCommunicationActivity constructor that takes only the storage.
            // Only a success target is set, and it leads to STOP.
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
        /// Does nothing, so the built machine is used as is.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
