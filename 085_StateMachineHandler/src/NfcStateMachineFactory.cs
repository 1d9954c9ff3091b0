/*
 * Builds the NFC programming workflow as a state machine whose steps are activities keyed by
 * string ids, each naming the id to run next on success or on failure. GetStateMachine creates
 * every activity with the same WorkflowStorage, which is the state they share, and wires them in
 * one line: prepare, open file, connect, identify the device, check and convert feature data,
 * write, verify and read it back, then export and log. Failures up to ConvertFeatureData jump
 * straight to Stop, while failures from Traceability onward pass through a logging state before
 * Stop. ModifyStateMachine makes no changes.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using StateMachineHandler;
using System.Collections.Generic;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

/// <summary>
/// Holds no fields besides the constants, so each GetStateMachine call builds a new, independent
/// machine with new activity instances.
/// </summary>
internal class NfcStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// State ids: each string is the key a transition is registered under and the value that
    /// OnSuccess and OnFailure refer to, so the string is the id and not the field name; for
    /// example CHECK_IF_DEVICE_MATCHES_FILE registers as "CheckIfFeaturesMatchFile".
    /// </summary>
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
    private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    private const string READ_FEATURE_DATA = "ReadFeatureData";
    private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
    private const string CALMEVIO = "CalmeVio";
    private const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
    private const string DATA_LOGGING = "DataLogging";
    private const string DATA_LOGGING_FAIL = "DataLoggingFail";


    /// <summary>
    /// waitForUserInput reaches most activities, while ignoreWarnings is passed only to the device
    /// identification step.
    /// </summary>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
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

        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = IDENTIFY_DEVICE,
            OnFailure = STOP
        });

        // The number returned by ConstantProvider.GetValue(3) is cast to ApplicationProfile and
        // handed to identification together with ignoreWarnings.
        stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, (ApplicationProfile)ConstantProvider.GetValue(3)))
        {
            OnSuccess = GET_DEVICE_PROPERTIES,
            OnFailure = STOP
        });

        // ConstantProvider.GetValue(5) != 0 turns the returned number into a bool; this step and
        // the logging step below take that flag instead of waitForUserInput, so both always get
        // the same value.
        stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, ConstantProvider.GetValue(5) != 0))
        {
            OnSuccess = LOG_DEVICE_PROPERTIES,
            OnFailure = STOP
        });

        stateMachine.AddTransition(LOG_DEVICE_PROPERTIES, new Transition(new LogDevicePropertiesActivity(workflowStorage, ConstantProvider.GetValue(5) != 0))
        {
            OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
            OnFailure = STOP
        });

        stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CONVERT_FEATURE_DATA,
            OnFailure = STOP
        });

        stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_ACCESS_LEVEL,
            OnFailure = STOP
        });

        stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = TRACEABILITY,
        });

        // From Traceability onward every OnFailure target is DATA_LOGGING_FAIL rather than STOP,
        // so a failed write, verify or export is logged before the machine stops.
        stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_FEATURE_WRITE_FLAGS,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WRITE_FEATURE_DATA,
            OnFailure = DATA_LOGGING_FAIL
        });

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
            OnSuccess = RESET_ACCESS_LEVEL,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = FINALIZE_COMMUNICATION,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CALMEVIO,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(CALMEVIO, new Transition(new CalmeVioInputExporterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DATA_LOGGING,
            OnFailure = DATA_LOGGING_FAIL
        });

        // Success and failure endings use two separate ids, each with its own DataLoggingActivity
        // instance; both send every outcome to STOP, so logging cannot route control back into the
        // chain.
        stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP,
            OnFailure = STOP
        });

        stateMachine.AddTransition(DATA_LOGGING_FAIL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP,
            OnFailure = STOP
        });

        // STOP is registered with no outgoing targets and is the only entry in FinalActivitiesIds.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

        // Every run begins at PrepareSystem.
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        stateMachine.FinalActivitiesIds = new List<string> { STOP };

        return stateMachine;
    }

    /// <summary>
    /// Leaves the given machine unchanged and reads none of its parameters.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
    }
}
