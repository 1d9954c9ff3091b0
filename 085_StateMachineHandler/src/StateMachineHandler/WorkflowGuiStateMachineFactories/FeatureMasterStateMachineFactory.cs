/*
 * Builds a GUI state machine that prepares the system, initializes communication, identifies the
 * device with the ComConsole profile, logs its properties, then finalizes communication and stops.
 * It has the same states as the identify-only machine, but every failure target is STOP.
 * FINALIZE_COMMUNICATION is therefore reached only after a successful logging step.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    class FeatureMasterStateMachineFactory : IAbstractStateMachineFactory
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
            // Only STOP is a final id, because no failure leads to FINALIZE_COMMUNICATION in this
            // machine.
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
                    OnSuccess = IDENTIFY,
                    OnFailure = STOP
                });
            // The identify transition passes through ignoreWarnings. If it fails, the run ends at
            // STOP before logging.
            var transitionIdentify = new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput,
                ignoreWarnings, ApplicationProfile.ComConsole))
            {
                OnSuccess = LOG_DEVICE_PROPERTIES,
                OnFailure = STOP
            };
            stateMachine.AddTransition(IDENTIFY, transitionIdentify);
            // The debug flag comes from StateMachineBase.IsDebugMode(), which is true for five of
            // the application profiles.
            stateMachine.AddTransition(LOG_DEVICE_PROPERTIES,
                new Transition(new LogDevicePropertiesActivity(workflowStorage, new StateMachineBase().IsDebugMode()))
                {
                    // Only a successful log leads to finalizing. A logging failure ends at STOP.
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = STOP
                });
            // This uses the storage-only FinalizeCommunicationActivity constructor, with STOP as
            // its single success target.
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
        /// Does nothing, so the machine is used as built.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage,
            bool waitForUserInput)
        {
        }
    }
}
