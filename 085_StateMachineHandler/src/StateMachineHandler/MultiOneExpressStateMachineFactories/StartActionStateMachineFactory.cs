/*
 * Wires the start action as a loop. After PrepareSystem, the machine waits for a device and opens
 * NFC communication, then identifies the device and sets up the LANRALIN and 1-10V minimum dim
 * level features. It then handles OEM write protection and the access level, records traceability,
 * writes and verifies the feature data, resets access, finalizes communication, generates and
 * prints a label, and waits for the next device. No success route leads to Stop, so Stop, the only
 * final and shutdown state, is reached only through a failure or a cancel. Every activity shares
 * the one storage object and the caller's waitForUserInput.
 */
using Utility;
using ActivitiesExecutor;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using System.Collections.Generic;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Storage;
using Security.Activity;
using Traceability.Activity;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class StartActionStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        /// <summary>
        /// These are the state ids. Every OnSuccess, OnFailure, OnRetry and OnCancel below names
        /// its target by one of these strings.
        /// </summary>
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_START = "WaitForDeviceToStart";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        
        protected const string INITIALIZE_FEATURES_TO_WRITE = "InitializeFeaturesToWrite";
        protected const string CREATE_LANRALIN_FEATURE = "CreateLanralinFeature";
        protected const string CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE = "CreateMinDimLevel1ToTenVFeature";
        protected const string HANDLE_OWP = "HandleOemWriteProtection";
        protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
        protected const string TRACEABILITY = "Traceability";

        protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
        protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
        protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";

        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string DONE_AND_WAIT_FOR_DEVICE_TO_START = "DoneAndWaitForDeviceToStart";

        protected const string STOP = "Stop";
        protected const string GENERATE_LABEL_IMAGE = "GenerateLabelImage";
        protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
        protected const string PRINTING = "Printing";
        protected const string SELECT_DEFAULT_PRINTER = "SelectDefaultPrinter";

        /// <summary>
        /// This is the target of every OnCancel, so a cancel ends the run the same way a failure
        /// does. Every state except PrepareSystem and Stop sets a cancel route to it.
        /// </summary>
        private static string CANCEL_STATE
        {
            get { return STOP; }
        }
        
        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            //Authenticating If we need to handle OWP or not
            stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpSimplifiedWorkflowActivity(workflowStorage, waitForUserInput)) { OnSuccess = SET_ACCESS_LEVEL, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // SetAccessLevel leads on to Traceability. ResetAccessLevel is reached only after
            // VerifyFeatureData succeeds, because every failure or cancel in between goes straight
            // to Stop.
            stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput)) { OnSuccess = TRACEABILITY, OnCancel = CANCEL_STATE, OnFailure = STOP });

            //Normal state sequence
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // Label generation starts the print chain: select the default printer, validate it,
            // then print.
            stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new ExpressGenerateLabelImageActivity(workflowStorage, waitForUserInput)) { OnSuccess = SELECT_DEFAULT_PRINTER, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // Pre-sets the step shown for this run to the name string of Step.AdditionalInputs
            // with an empty message. This happens at build time, before any activity runs, and
            // replaces whatever an earlier run left in the storage.
            workflowStorage.StepAndGuiMessage = new System.Tuple<string, string>(
                        System.Enum.GetName(typeof(WorkflowDataHandler.Step), WorkflowDataHandler.Step.AdditionalInputs), "");
            stateMachine.AddTransition(SELECT_DEFAULT_PRINTER, new Transition(new SelectDefaultPrinterActivity(workflowStorage, waitForUserInput)) { OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // A retry from validation returns to choosing the default printer, so a rejected
            // printer leads to a new selection instead of a repeated check of the same one.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput)) { OnSuccess = PRINTING, OnCancel = CANCEL_STATE, OnRetry = SELECT_DEFAULT_PRINTER, OnFailure = STOP });
            stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput)) { OnSuccess = DONE_AND_WAIT_FOR_DEVICE_TO_START, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // The machine does not end after printing. This state leads back to
            // WaitForDeviceToStart, so each finished device starts the next cycle.
            stateMachine.AddTransition(DONE_AND_WAIT_FOR_DEVICE_TO_START, new Transition(new DevLayer.Activity.DoneAndWaitForDeviceToStartActivity(workflowStorage, waitForUserInput)) { OnSuccess = WAIT_FOR_DEVICE_TO_START, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // This wait is entered from preparation, from the end of each cycle, and from a retry
            // of IdentifyDevice.
            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_START, new Transition(new WaitForDeviceToStartActivity(workflowStorage, waitForUserInput)) { OnSuccess = INITIALIZE_COMMUNICATION, OnCancel = CANCEL_STATE, OnFailure = STOP});
            // This is the only activity without a cancel route; on retry it runs again from
            // itself.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput)) { OnSuccess = WAIT_FOR_DEVICE_TO_START, OnFailure = STOP, OnRetry = PREPARE_SYSTEM });

            //Failure handling - Stop
            stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            //Prepare for retry
            stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput)) { OnSuccess = FINALIZE_COMMUNICATION, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // Finalization leads to label generation, so a label is produced only after the write
            // has been verified and the access level reset.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput)) { OnSuccess = GENERATE_LABEL_IMAGE, OnCancel = CANCEL_STATE, OnFailure = STOP });

            //Initializing communication
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput)) { OnSuccess = IDENTIFY_DEVICE, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // A retry from identification goes back to waiting for a device rather than repeating
            // identification.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.MultiOneExpress)) { OnSuccess = INITIALIZE_FEATURES_TO_WRITE, OnCancel = CANCEL_STATE, OnFailure = STOP, OnRetry = WAIT_FOR_DEVICE_TO_START });
            
            //Features handler
            stateMachine.AddTransition(INITIALIZE_FEATURES_TO_WRITE, new Transition(new InitializeFeaturesToWriteActivity(workflowStorage, waitForUserInput)) { OnSuccess = CREATE_LANRALIN_FEATURE, OnCancel = CANCEL_STATE, OnFailure = STOP });
            stateMachine.AddTransition(CREATE_LANRALIN_FEATURE, new Transition(new CreateLanralinFeatureActivity(workflowStorage, waitForUserInput))  { OnSuccess = CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE, OnCancel = CANCEL_STATE, OnFailure = STOP });
            // After both features are created, the flow continues with OEM write protection
            // handling, which is defined near the top of the method. The OnSuccess links, not the
            // order of these calls, give the sequence.
            stateMachine.AddTransition(CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE, new Transition(new CreateMinDimLevel1To10VFeatureActivity(workflowStorage, waitForUserInput))  { OnSuccess = HANDLE_OWP, OnCancel = CANCEL_STATE, OnFailure = STOP });
			
            //Traceability
            stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput)) { OnSuccess = SET_FEATURE_WRITE_FLAGS, OnCancel = CANCEL_STATE, OnFailure = STOP });
            
            //Check if there is a need to write data.
            stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput)) { OnSuccess = WRITE_FEATURE_DATA, OnFailure = STOP, OnCancel = CANCEL_STATE });

            //Write feature data to device.
            stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput)) { OnSuccess = VERIFY_FEATURE_DATA, OnCancel = CANCEL_STATE, OnFailure = STOP });

            //Verify the write
            stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput)) { OnSuccess = RESET_ACCESS_LEVEL, OnCancel = CANCEL_STATE, OnFailure = STOP });
            


            //Final activites.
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
