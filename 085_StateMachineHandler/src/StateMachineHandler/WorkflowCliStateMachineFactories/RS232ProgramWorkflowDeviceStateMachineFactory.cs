/*
 * Builds the console state machine that CliStateMachineFactory selects for ComPort. The run
 * prepares the system, initializes communication, identifies the device with the ComConsole
 * profile, runs ProgramRS232WorkflowDeviceActivity, then finalizes communication and stops. Every
 * failure target is FINALIZE_COMMUNICATION, so communication is finalized on each path.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Traceability.Activity;
using Utility;
using SystemControllerCommands.Commands.Devices;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    class RS232ProgramWorkflowDeviceStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string PROGRAM_DEVICE = "ProgramDevice";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string IDENTIFY = "Identify";
        private const string STOP = "Stop";

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // Both FINALIZE_COMMUNICATION and STOP are listed as final activities, because
            // FINALIZE_COMMUNICATION is where every failure lands.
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
            // If identification fails, the run jumps to FINALIZE_COMMUNICATION and PROGRAM_DEVICE
            // never runs.
            stateMachine.AddTransition(IDENTIFY,
                new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings,
                    ApplicationProfile.ComConsole))
                {
                    OnSuccess = PROGRAM_DEVICE,
                    OnFailure = FINALIZE_COMMUNICATION
                });
            // Success and failure of programming both lead to FINALIZE_COMMUNICATION, so the
            // programming result does not change the route.
            stateMachine.AddTransition(PROGRAM_DEVICE,
                new Transition(new ProgramRS232WorkflowDeviceActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnFailure = FINALIZE_COMMUNICATION
                });
            // This uses the FinalizeCommunicationActivity constructor that takes only the storage.
            // Its single success target is STOP.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeCommunicationActivity(workflowStorage))
                {
                    OnSuccess = STOP
                });
            // STOP has no outgoing transitions.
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
