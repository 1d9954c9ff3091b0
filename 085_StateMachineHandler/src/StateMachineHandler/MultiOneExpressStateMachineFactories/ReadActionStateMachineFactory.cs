/*
 * Builds a one-pass read workflow. It prepares the system, waits for a device, opens NFC
 * communication, identifies the device, gets its properties, determines which features to read,
 * reads the LANRALIN value and the 1-10V minimum dim level, and finalizes communication before
 * reaching Stop. Every failure and every cancel also leads to Stop, which is the only final and
 * shutdown state. Building the machine writes three values into the shared storage, so those
 * values are in place before any activity of the run executes.
 */
using Utility;
using ActivitiesExecutor;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using System.Collections.Generic;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class ReadActionStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_READ = "WaitForDeviceToRead";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        protected const string DETERMINE_FEATURE_TO_READ = "DetermineFeaturesToRead";
        protected const string READ_LANRALIN_VALUE = "ReadLanralinValue";
        protected const string READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT = "ReadMinDimLevel1To10V";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";

        protected const string STOP = "Stop";

        /// <summary>
        /// This is the target of every OnCancel here. Because it returns Stop, a cancel ends the
        /// run exactly as a failure does, and changing it moves both cancel routes at once.
        /// </summary>
        private static string CANCEL_STATE
        {
            get { return STOP; }
        }

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            // Set this to be able to guarantee the checkbox selection when command for a read action is gets here
            workflowStorage.ReadLanralinValue = true;

            //Normal state sequence
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            stateMachine.AddTransition(DETERMINE_FEATURE_TO_READ, new Transition(new DetermineFeaturesToReadActivity(workflowStorage, true)) { OnSuccess = READ_LANRALIN_VALUE, OnFailure = STOP});
            // Pre-sets the step shown for this run to the name string of Step.VerifylDevice, as
            // returned by Enum.GetName, with an empty message. This overwrites whatever an earlier
            // run left in the storage.
            workflowStorage.StepAndGuiMessage = new System.Tuple<string, string>(
                        System.Enum.GetName(typeof(WorkflowDataHandler.Step), WorkflowDataHandler.Step.VerifylDevice), "");
            // Cleared at build time, so a light level stored by an earlier read is not present
            // when this run's activities start.
            workflowStorage.ReadLightLevel = null;
            // Only waiting and identifying have a cancel route. Identifying also retries to this
            // wait rather than to itself, so a retried identification starts again from waiting
            // for a device.
            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_READ, new Transition(new WaitForDeviceToReadActivity(workflowStorage, true)) { OnSuccess = INITIALIZE_COMMUNICATION, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // PrepareBasicSystemActivity is the only activity in this machine built with the
            // caller's waitForUserInput; every other activity gets true. On retry it runs again
            // from itself.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput)) { OnSuccess = WAIT_FOR_DEVICE_TO_READ, OnFailure = STOP, OnRetry = PREPARE_SYSTEM });
            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, true)) { OnSuccess = DETERMINE_FEATURE_TO_READ, OnFailure = STOP });
            //Failure handling - Stop
            stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, true)));

            //Initializing communication
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, true)) { OnSuccess = IDENTIFY_DEVICE, OnFailure = STOP });
            // Sequence: identify, then properties, then features to read, then LANRALIN, then 1-10V
            // minimum dim level, then finalize.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, true, ignoreWarnings, ApplicationProfile.MultiOneExpress)) { OnSuccess = GET_DEVICE_PROPERTIES, OnFailure = STOP, OnCancel = CANCEL_STATE, OnRetry = WAIT_FOR_DEVICE_TO_READ });
            // Success and failure of finalization both go to Stop, so the result of closing
            // communication does not change where the run ends.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new BasicReadFinalizeNfcCommunicationActivity(workflowStorage, true)) { OnSuccess = STOP, OnFailure = STOP });

            //Features handler
            stateMachine.AddTransition(READ_LANRALIN_VALUE, new Transition(new ReadLanralinValueActivity(workflowStorage, true)) { OnSuccess = READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT, OnFailure = STOP });
            stateMachine.AddTransition(READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT, new Transition(new ReadMinDimLevel1To10VActivity(workflowStorage, true)) { OnSuccess = FINALIZE_COMMUNICATION, OnFailure = STOP });

            //Final activites
            stateMachine.FinalActivitiesIds = new List<string> { STOP };

            //Shutting down
            stateMachine.ShutdownActivityId = STOP;
            
            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
            //Not used for this state machine factory.
        }
    }
}
