/*
 * Builds the console DALI programming state machine that CliStateMachineFactory selects for
 * VComPort when SchedulerFileLocation is empty. The machine opens the feature file, initializes
 * communication, and identifies the device. It then reads and logs the device properties and
 * compares the device with the file. Next it converts, writes, verifies and reads back the feature
 * data, then resets the short address, runs DaliFactoryNewActivity and resets the access level.
 * After that it finalizes communication, exports label data, logs data and serializes view model
 * data. Each state wraps a new activity built on the same WorkflowStorage instance. Failures
 * before TRACEABILITY end directly in STOP, and later failures pass through DATA_LOGGING_FAIL
 * first.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using System.Collections.Generic;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    public class DaliCliStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string OPEN_FILE = "OpenFile";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string IDENTIFY_DEVICE = "IdentifyDevice";
        private const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
        private const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
        private const string SET_ACCESS_LEVEL = "SetAccessLevel";
        private const string TRACEABILITY = "Traceability";
        private const string WRITE_FEATURE_DATA = "WriteFeatureData";
        private const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        private const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string STOP = "Stop";
        private const string RESET_SHORTADDRESS = "ResetShortAddress";
        private const string DALI_FACTORY_NEW = "DaliFactoryNew";
        private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
        private const string READ_FEATURE_DATA = "ReadFeatureData";
        private const string CTC_SERIALIZE_VIEWMODELS_ACTIVITY = "CityTouchClientSerializeViewModelData";
        private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
        private const string DATA_LOGGING = "DataLogging";
        private const string DATA_LOGGING_FAIL = "DataLoggingFail";
        /// <summary>
        /// The constant names are only labels inside this class. The transitions are keyed by the
        /// string values, so these values must stay unique within this machine.
        /// </summary>
        private const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";


        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // The machine starts empty. StartActivityId and FinalActivitiesIds are set only after
            // every transition is added, and no ShutdownActivityId is assigned here.
            StateMachine stateMachine = new StateMachine();

            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE,
                OnFailure = STOP
            });

            stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnFailure = STOP
            });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnFailure = STOP
            });

            // The application profile comes from ConstantProvider.GetValue(3), cast to
            // ApplicationProfile. In this machine, ignoreWarnings is passed only to this identify
            // step.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, (ApplicationProfile)ConstantProvider.GetValue(3)))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

            // GetDevicePropertiesActivity and LogDevicePropertiesActivity both receive the same
            // flag, which is true when ConstantProvider.GetValue(5) is non-zero. The identify-only
            // and GUI factories compute this flag from StateMachineBase.IsDebugMode() instead.
            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, ConstantProvider.GetValue(5) != 0))
            {
                OnSuccess = LOG_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

            stateMachine.AddTransition(LOG_DEVICE_PROPERTIES, new Transition(new LogDevicePropertiesActivity(workflowStorage, ConstantProvider.GetValue(5) != 0))
            {
                OnSuccess = IDENTICAL_DEVICE_COMPARISON,
                OnFailure = STOP
            });

            // A failure in any step from PREPARE_SYSTEM through CONVERT_FEATURE_DATA goes straight
            // to STOP. In that case DataLoggingActivity and FinalizeCommunicationActivity do not
            // run.
            stateMachine.AddTransition(IDENTICAL_DEVICE_COMPARISON, new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                OnFailure = STOP
            });

            // This state is registered before CHECK_IF_DEVICE_MATCHES_FILE, but it runs after it.
            // The run order comes from the OnSuccess chain CheckIfFeaturesMatchFile,
            // ConvertFeatureData, SetAccessLevel, not from the order of these calls.
            stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_ACCESS_LEVEL,
                OnFailure = STOP
            });

            // The id string is "CheckIfFeaturesMatchFile", not the constant's name. Any lookup or
            // ModifyTransition call has to use that value.
            stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CONVERT_FEATURE_DATA,
                OnFailure = STOP
            });

            // Only a success target is set here. From TRACEABILITY through
            // GENERATE_AND_EXPORT_LABEL_DATA, every failure leads to DATA_LOGGING_FAIL, so a
            // DataLoggingActivity runs before STOP.
            stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
            });

            stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            // Write, verify and read-back run as a chain. A failure in any of them skips the
            // remaining device steps, including FINALIZE_COMMUNICATION, and goes to
            // DATA_LOGGING_FAIL.
            stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_FEATURE_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_SHORTADDRESS,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(RESET_SHORTADDRESS, new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DALI_FACTORY_NEW,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = DATA_LOGGING_FAIL
            });

            // The finalize step is reached only after ResetAccessLevel succeeds. Its failure
            // target is also DATA_LOGGING_FAIL.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            // Label data is generated only after communication has been finalized successfully, so
            // this step runs only on a full successful device pass.
            stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING,
                OnFailure = DATA_LOGGING_FAIL
            });

            
            // DATA_LOGGING and DATA_LOGGING_FAIL each get their own DataLoggingActivity with the
            // same arguments. Only the state id differs, and it decides what follows: the success
            // logging continues to CTC_SERIALIZE_VIEWMODELS_ACTIVITY, or to STOP if logging fails.
            stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CTC_SERIALIZE_VIEWMODELS_ACTIVITY,
                OnFailure = STOP
            });

            // Both outcomes of the failure logging lead to STOP, so a failed device run cannot
            // re-enter the programming steps.
            stateMachine.AddTransition(DATA_LOGGING_FAIL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP,

            });

            // Success and failure of the serialization both lead to STOP. Its result therefore
            // does not change where the run ends.
            stateMachine.AddTransition(CTC_SERIALIZE_VIEWMODELS_ACTIVITY, new Transition(new CityTouchClientSerializeViewmodelsActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP,

            });
            stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            // These ids must name states registered above. The run enters at PREPARE_SYSTEM and
            // ends at STOP.
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            stateMachine.FinalActivitiesIds = new List<string> { STOP };

            return stateMachine;
        }

        /// <summary>
        /// Does nothing, so the machine from GetStateMachine is used unchanged.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
