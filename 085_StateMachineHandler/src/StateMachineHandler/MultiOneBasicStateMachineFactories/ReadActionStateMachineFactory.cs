/*
 * Builds the state machine for a single read pass over one shared MultiOneBasicStorage. Before any
 * transition is added, it sets the storage step to ReadLanralinValue and turns on the
 * ReadLanralinValue flag. The states then run in a straight chain: prepare the system, wait for a
 * device, start communication, identify the device with the reader profile, get the device
 * properties, read the Lanralin value, then finalize. Every failure goes to STOP, as does the end
 * of the chain, so each run finishes in the stop activity. ModifyStateMachine leaves the machine
 * unchanged.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using System;
using System.Collections.Generic;
using Utility;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class ReadActionStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_READ = "WaitForDeviceToRead";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        protected const string READ_LANRALIN_VALUE = "ReadLanralinValue";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string STOP = "Stop";

        /// <summary>
        /// Maps cancellation to the STOP state. In this file only WAIT_FOR_DEVICE_TO_READ sets an
        /// OnCancel target.
        /// </summary>
        private static string CancelActivityId
        {
            get { return STOP; }
        }

        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            // State Ids must match up to Step Enumeration Values
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.ReadLanralinValue), string.Empty);

            // This flag is set on the storage before any activity is built with it, so it is
            // already in place when the activities run.
            workflowStorage.ReadLanralinValue = true;

            // Only this state has a retry target, and it loops back to itself. Only this state
            // gets the waitForUserInput argument; the later activities get
            // Host.WF_HOST.ExternallyTriggered instead.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
            {
                OnRetry = PREPARE_SYSTEM,
                OnSuccess = WAIT_FOR_DEVICE_TO_READ,
                OnFailure = STOP
            });

            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_READ, new Transition(new WaitForDeviceToReadActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition( 
                new InitializeNfcCommunicationActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnFailure = STOP
            });

            // The reader profile is passed to identification. ignoreWarnings reaches only this
            // activity.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(
                new IdentifyDeviceActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered, ignoreWarnings, ApplicationProfile.PROFILE_FOR_READER))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered))
            {
                OnSuccess = READ_LANRALIN_VALUE,
                OnFailure = STOP
            });

            stateMachine.AddTransition(READ_LANRALIN_VALUE, new Transition(new ReadLanralinValueActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = STOP
            });

            // Success and failure both lead to STOP, so finalization never skips the stop
            // activity.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new BasicReadFinalizeNfcCommunicationActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            });

            // STOP sets no outgoing targets, because it is the terminal state.
            stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, Host.WF_HOST.ExternallyTriggered)));

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            // STOP is both the only final state and the shutdown state. Any path that ends the
            // machine or shuts it down therefore runs the same stop activity.
            stateMachine.FinalActivitiesIds = new List<string>() { STOP };
            stateMachine.ShutdownActivityId = STOP;

            return stateMachine;
        }

        /// <summary>
        /// No changes are made here. The machine returned by GetStateMachine is used as built.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        {
            // do nothing
        }
    }
}
