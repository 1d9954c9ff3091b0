/*
 * Builds a state machine that keeps writing features to one device after another, with every
 * activity sharing one MultiOneBasicStorage and the waitForUserInput flag. After the system is
 * prepared, the machine waits for a device, starts communication and identifies the device with
 * the external security writer profile. It then builds the feature set, including the Lanralin
 * feature, handles write protection, raises the access level, and records traceability. Next it
 * sets the write flags, writes and verifies the data, resets the access level and finalizes. On
 * success the machine loops back to wait for the next device. It reaches STOP only through a
 * cancel or a failure.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Security.Activity;
using System;
using System.Collections.Generic;
using Traceability.Activity;
using Utility;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class StartActionStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_START = "WaitForDeviceToStart";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";

        protected const string INITIALIZE_FEATURES_TO_WRITE = "InitializeFeaturesToWrite";
        protected const string CREATE_LANRALIN_FEATURE = "CreateLanralinFeature";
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

        /// <summary>
        /// This is the cancel target for every state that sets OnCancel. Every state after
        /// PREPARE_SYSTEM sets it.
        /// </summary>
        private static string CancelActivityId
        {
            get { return STOP; }
        }

        /// <summary>
        /// The step message is set before the transitions are added. ignoreWarnings reaches only
        /// the identify activity.
        /// </summary>
        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            // State Ids must match up to Step Enumeration Values
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.VerifyRequestedFeatures), string.Empty);

            // The retry target loops back to this same state. This state sets no OnCancel target.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
            {
                OnRetry = PREPARE_SYSTEM,
                OnSuccess = WAIT_FOR_DEVICE_TO_START,
                OnFailure = STOP
            });

            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_START,
                new Transition(new WaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnCancel = CancelActivityId,
                    OnFailure = STOP
                });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(
            new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // Unlike PREPARE_SYSTEM, a retry here does not repeat identification. It goes back to
            // WAIT_FOR_DEVICE_TO_START, so a new device detection comes first.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(
                new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.PROFILE_FOR_EXTERNAL_SECURITY_WRITER))
            {
                OnSuccess = INITIALIZE_FEATURES_TO_WRITE,
                OnCancel = CancelActivityId,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_DEVICE_TO_START
            });

            // The feature list is initialized before the Lanralin feature is created, so creation
            // always works on a freshly set up feature set.
            stateMachine.AddTransition(INITIALIZE_FEATURES_TO_WRITE, new Transition(
                new InitializeFeaturesToWriteActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CREATE_LANRALIN_FEATURE,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            stateMachine.AddTransition(CREATE_LANRALIN_FEATURE, new Transition(new CreateLanralinFeatureActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = HANDLE_OWP,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // Write protection is handled before the access level is set and before any feature
            // data is written.
            stateMachine.AddTransition(HANDLE_OWP,
                new Transition(new HandleOwpSimplifiedWorkflowActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SET_ACCESS_LEVEL,
                    OnCancel = CancelActivityId,
                    OnFailure = STOP
                });

            // The access level is raised here and lowered again at RESET_ACCESS_LEVEL. A cancel or
            // failure in any state between them goes straight to STOP, so the reset runs only on
            // the full success path.
            stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // Traceability runs after the access level is set and before the write flags are
            // chosen.
            stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_FEATURE_WRITE_FLAGS,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // The write flags are set before WriteFeatureData, which runs next on success.
            stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(
               new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = CancelActivityId
            });

            stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // Verification runs right after the write. A verify failure goes to STOP, not back to
            // the write.
            stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(
                new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(
                new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // Finalization succeeds into a state that waits for the next device, not into STOP.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DONE_AND_WAIT_FOR_DEVICE_TO_START,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // Success returns to WAIT_FOR_DEVICE_TO_START, closing the loop. For example, three
            // devices in a row pass through WAIT_FOR_DEVICE_TO_START through
            // DONE_AND_WAIT_FOR_DEVICE_TO_START three times, and PREPARE_SYSTEM runs only once at
            // the start.
            stateMachine.AddTransition(DONE_AND_WAIT_FOR_DEVICE_TO_START, new Transition(new DoneAndWaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_DEVICE_TO_START,
                OnCancel = CancelActivityId,
                OnFailure = STOP
            });

            // STOP has no outgoing targets, because it is where the loop exits.
            stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            // STOP is both the only final state and the shutdown state, so ending the machine and
            // shutting it down lead to the same stop activity.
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
