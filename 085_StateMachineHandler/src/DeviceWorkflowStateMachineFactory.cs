/*
 * Builds a device workflow as a state machine of named activities, each wrapped in a Transition
 * whose outcomes (success, failure, cancel, skip, retry) name the next activity to run.
 * GetStateMachine wires the whole path: system preparation and file opening, device detection,
 * identification, feature writing and verification, label generation, printing and data logging.
 * The path then loops back to wait for the next device or, once a batch completes, reopens a file.
 * ModifyStateMachine takes a machine already built and adapts it to the configuration mode and NFC
 * button availability, then sets its culture. Every activity receives the same WorkflowStorage
 * instance.
 */
using StateMachineHandler;
using System.Collections.Generic;
using System.Globalization;
using ActivitiesExecutor;
using WorkflowActivities;
using ActivitiesInterface;
using FeaturesHandler.Activity;
using WorkflowActivities.Workflow;
using Security.Activity;
using WorkflowActivities.Generic;
using DevLayer.Activity;
using Traceability.Activity;
using Utility;
using WorkflowActivities.Storage;

internal partial class DeviceWorkflowStateMachineFactory : IAbstractStateMachineFactory
{
    protected const string PREPARE_SYSTEM = "PrepareSystem";

    protected const string OPEN_FILE = "OpenFile";

    protected const string ENTER_BATCH_SIZE = "EnterBatchSize";

    protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";

    protected const string WAIT_FOR_DEVICE_PRESENT = "WaitForDevicePresent";

    protected const string IDENTIFY_DEVICE = "IdentifyDevice";

    protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";

    protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";

    protected const string HANDLE_OWP = "HandleOemWriteProtection";

    protected const string SET_ACCESS_LEVEL = "SetAccessLevel";

    protected const string TRACEABILITY = "Traceability";

    protected const string WRITE_FEATURE_DATA = "WriteFeatureData";

    protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";

    protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";

    protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";

    protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";

    protected const string DONE_AND_WAIT_FOR_DEVICE_LEAVE = "DoneAndWaitForDeviceLeave";

    protected const string STOP = "Stop";

    protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";

    protected const string FINISH_BATCH = "FinishBatch";

    protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";

    protected const string READ_FEATURE_DATA = "ReadFeatureData";

    protected const string CALMEVIO = "CalmeVio";

    protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";

    protected const string UNIQUE_ID_CHECK = "UniqueIdCheck";

    protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";

    protected const string DATA_LOGGING = "DataLogging";

    protected const string DATA_LOGGING_FAIL_ON_CANCEL = "DataLoggingFailOnCancel";

    protected const string DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE = "DataLoggingFailWaitForDeviceLeave";

    protected const string PRINTING = "Printing";

    protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";

    protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";

    protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";

    protected const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";

    /// <summary>
    /// Target of most cancel outcomes. The getter is read each time a transition is built, so an
    /// override such as ModeAwareStateMachineFactory's "Stop" redirects every one of them. Here it
    /// is "OpenFile", so cancelling returns to file selection, and cancelling OpenFile itself
    /// re-enters OpenFile.
    /// </summary>
    protected virtual string CancelActivityId
    {
        get
        {
            return "OpenFile";
        }
    }

    /// <summary>
    /// Each call builds a fresh machine with its own activity instances. waitForUserInput goes to
    /// every activity except GetDevicePropertiesActivity, which always gets true. ignoreWarnings
    /// reaches only IdentifyDeviceActivity.
    /// </summary>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        StateMachine stateMachine = new StateMachine();
        // Reached after VerifyFeatureData succeeds, so the device is read back after writing.
        // Success releases the access level via ResetAccessLevel, and retry repeats this read.
        Transition transition1 = new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput));
        transition1.OnSuccess = "ResetAccessLevel";
        transition1.OnFailure = "Stop";
        transition1.OnCancel = "DataLoggingFailOnCancel";
        transition1.OnSkip = "DataLoggingFailWaitForDeviceLeave";
        transition1.OnRetry = "ReadFeatureData";
        stateMachine.AddTransition("ReadFeatureData", transition1);
        // Entry activity (see StartActivityId below); only success into OpenFile or failure into
        // Stop are routed.
        stateMachine.AddTransition("PrepareSystem", new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "OpenFile",
            OnFailure = "Stop"
        });
        Transition transition2 = new Transition(new OpenFileActivity(workflowStorage, waitForUserInput));
        transition2.OnSuccess = "ValidateDirectPrinterAfterOpenFile";
        transition2.OnFailure = "Stop";
        transition2.OnCancel = CancelActivityId;
        stateMachine.AddTransition("OpenFile", transition2);
        // Checks the direct printer right after a file is opened. Its skip target depends on the
        // mode read at build time: Data_Logging goes on to EnterBatchSize just like success, while
        // other modes bypass batch entry and go straight to WaitForDevicePresent.
        // ModifyStateMachine may later re-point this activity's Supplementary outcome.
        stateMachine.AddTransition("ValidateDirectPrinterAfterOpenFile", new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "EnterBatchSize",
            OnFailure = "Stop",
            OnCancel = CancelActivityId,
            OnSkip = workflowStorage.ConfigurationMode == DeviceConfigurationMode.Data_Logging ? "EnterBatchSize" : "WaitForDevicePresent",
            OnRetry = "ValidateDirectPrinterAfterOpenFile"
        });
        // Retry re-runs batch entry; success starts waiting for the first device of the batch.
        stateMachine.AddTransition("EnterBatchSize", new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "WaitForDevicePresent",
            OnCancel = CancelActivityId,
            OnRetry = "EnterBatchSize"
        });
        // Loop point for each device: most retries in the device stages, and
        // DoneAndWaitForDeviceLeave on success, come back here.
        Transition transition3 = new Transition(new WaitForDeviceActivity(workflowStorage, waitForUserInput));
        transition3.OnSuccess = "InitializeCommunication";
        transition3.OnCancel = CancelActivityId;
        stateMachine.AddTransition("WaitForDevicePresent", transition3);
        // A retry goes back to WaitForDevicePresent rather than repeating this step, so
        // communication is re-initialized only after the device is detected again.
        Transition transition4 = new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput));
        transition4.OnSuccess = "IdentifyDevice";
        transition4.OnCancel = CancelActivityId;
        transition4.OnFailure = "Stop";
        transition4.OnRetry = "WaitForDevicePresent";
        stateMachine.AddTransition("InitializeCommunication", transition4);
        stateMachine.AddTransition("IdentifyDevice", new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Workflow))
        {
            OnSuccess = "GetDeviceProperties",
            OnFailure = "Stop",
            OnCancel = CancelActivityId,
            OnRetry = "WaitForDevicePresent"
        });
        // From this activity on, cancelling routes through DataLoggingFailOnCancel, so the aborted
        // device passes through data logging before CancelActivityId is reached.
        stateMachine.AddTransition("GetDeviceProperties", new Transition(new GetDevicePropertiesActivity(workflowStorage, true))
        {
            OnSuccess = "UniqueIdCheck",
            OnCancel = "DataLoggingFailOnCancel",
            OnFailure = "Stop"
        });
        // Shared landing state for skip outcomes from the device and labelling stages. It runs a
        // DataLoggingActivity and then, whether that succeeds or is skipped, moves to
        // DoneAndWaitForDeviceLeave; retry repeats the logging.
        Transition transition5 = new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput));
        transition5.OnSuccess = "DoneAndWaitForDeviceLeave";
        transition5.OnSkip = "DoneAndWaitForDeviceLeave";
        transition5.OnRetry = "DataLoggingFailWaitForDeviceLeave";
        stateMachine.AddTransition("DataLoggingFailWaitForDeviceLeave", transition5);
        // Execution begins at PrepareSystem even though ReadFeatureData and other activities were
        // registered before it.
        stateMachine.StartActivityId = "PrepareSystem";
        // Runs after UniqueIdCheck (see that transition's OnSuccess), not in registration order. A
        // retry sends the flow back to waiting for the device.
        stateMachine.AddTransition("CheckIfFeaturesMatchFile", new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "ConvertFeatureData",
            OnCancel = "DataLoggingFailOnCancel",
            OnRetry = "WaitForDevicePresent",
            OnFailure = "Stop"
        });
        stateMachine.AddTransition("UniqueIdCheck", new Transition(new UniqueIdCheckActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "CheckIfFeaturesMatchFile",
            OnCancel = "DataLoggingFailOnCancel",
            OnRetry = "WaitForDevicePresent",
            OnFailure = "Stop"
        });
        stateMachine.AddTransition("ConvertFeatureData", new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "HandleOemWriteProtection",
            OnCancel = "DataLoggingFailOnCancel",
            OnFailure = "Stop",
            OnRetry = "WaitForDevicePresent"
        });
        stateMachine.AddTransition("HandleOemWriteProtection", new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "SetAccessLevel",
            OnCancel = "DataLoggingFailOnCancel",
            OnRetry = "WaitForDevicePresent",
            OnFailure = "Stop"
        });
        stateMachine.AddTransition("SetAccessLevel", new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "Traceability",
            OnCancel = "DataLoggingFailOnCancel"
        });
        // Traceability retries itself, unlike WriteFeatureData and VerifyFeatureData below, which
        // return to device detection.
        stateMachine.AddTransition("Traceability", new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "SetFeatureWriteFlags",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "Traceability"
        });
        stateMachine.AddTransition("SetFeatureWriteFlags", new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "WriteFeatureData",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "SetFeatureWriteFlags"
        });
        // A write retry returns to WaitForDevicePresent, so identification and all checks run
        // again before the next write attempt.
        stateMachine.AddTransition("WriteFeatureData", new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "VerifyFeatureData",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "WaitForDevicePresent"
        });
        // Verification success continues to ReadFeatureData, which then leads through
        // ResetAccessLevel into FinalizeCommunication.
        stateMachine.AddTransition("VerifyFeatureData", new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "ReadFeatureData",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "WaitForDevicePresent"
        });
        stateMachine.AddTransition("ResetAccessLevel", new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "FinalizeCommunication"
        });
        // Retry goes back to InitializeCommunication without passing through WaitForDevicePresent.
        // Success hands over to the export and label chain starting at CalmeVio.
        stateMachine.AddTransition("FinalizeCommunication", new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "CalmeVio",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "InitializeCommunication"
        });
        // CalmeVio and each label step after it (GenerateAndExportLabelData, GenerateLabelData,
        // ValidateDirectPrinterBeforePrinting, Printing) retry themselves rather than returning to
        // device detection.
        stateMachine.AddTransition("CalmeVio", new Transition(new CalmeVioInputExporterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "GenerateAndExportLabelData",
            OnRetry = "CalmeVio",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave"
        });
        stateMachine.AddTransition("GenerateAndExportLabelData", new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "GenerateLabelData",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "GenerateAndExportLabelData"
        });
        stateMachine.AddTransition("GenerateLabelData", new Transition(new WorkflowGenerateLabelImageActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "ValidateDirectPrinterBeforePrinting",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnRetry = "GenerateLabelData"
        });
        // Same activity type as the check after OpenFile but a separate instance with different
        // routing. Here a skip goes to logging and device removal instead of continuing the
        // workflow.
        stateMachine.AddTransition("ValidateDirectPrinterBeforePrinting", new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "Printing",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "ValidateDirectPrinterBeforePrinting"
        });
        stateMachine.AddTransition("Printing", new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "AssignConfigResult",
            OnFailure = "Stop",
            OnCancel = "DataLoggingFailOnCancel",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "Printing"
        });
        stateMachine.AddTransition("AssignConfigResult", new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "DataLogging"
        });
        // Regular per-device logging. A skip diverts to DataLoggingFailWaitForDeviceLeave, so that
        // path runs a second DataLoggingActivity before device removal.
        stateMachine.AddTransition("DataLogging", new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "BatchCompletedGuard",
            OnSkip = "DataLoggingFailWaitForDeviceLeave",
            OnRetry = "DataLogging"
        });
        // Chooses between the two loops. Success closes the batch via FinishBatch, which returns
        // to OpenFile. Failure keeps the batch open, going through DoneAndWaitForDeviceLeave back
        // to WaitForDevicePresent for the next device.
        stateMachine.AddTransition("BatchCompletedGuard", new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "FinishBatch",
            OnFailure = "DoneAndWaitForDeviceLeave"
        });
        // Cancelling while waiting for device removal goes to CancelActivityId directly, without
        // the data logging detour used by earlier stages.
        stateMachine.AddTransition("DoneAndWaitForDeviceLeave", new Transition(new DoneAndWaitForDeviceLeaveActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "WaitForDevicePresent",
            OnCancel = CancelActivityId
        });
        stateMachine.AddTransition("FinishBatch", new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = "OpenFile"
        });
        // Stop gets no outcome targets; below it is set as the only final activity and as the
        // shutdown activity.
        stateMachine.AddTransition("Stop", new Transition(new StopActivity(workflowStorage, waitForUserInput)));
        // Cancel path for the device stages: it logs, then goes to CancelActivityId on success or
        // skip ("OpenFile" here, "Stop" in ModeAwareStateMachineFactory). Retry repeats the
        // logging.
        stateMachine.AddTransition("DataLoggingFailOnCancel", new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CancelActivityId,
            OnSkip = CancelActivityId,
            OnRetry = "DataLoggingFailOnCancel"
        });
        stateMachine.FinalActivitiesIds = new List<string>()
        {
            "Stop"
        };
        stateMachine.ShutdownActivityId = "Stop";
        return stateMachine;
    }

    /// <summary>
    /// Adapts a machine built by GetStateMachine by adding, re-pointing and removing activities by
    /// name, so it relies on the names registered there. It then sets the machine's culture.
    /// ModeAwareStateMachineFactory calls this before its own changes.
    /// </summary>
    public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        bool nfcAvailable = NfcButtonFeatureIsAvailable(workflowStorage);
        if (nfcAvailable)
        {
            // With the NFC button feature, AddSpecificLabelData is inserted as
            // ValidateDirectPrinterAfterOpenFile's Supplementary target. It continues to
            // EnterBatchSize in Data_Logging mode and to WaitForDevicePresent otherwise, the same
            // split GetStateMachine uses for that activity's skip.
            Transition transition = new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput));
            transition.OnSuccess = workflowStorage.ConfigurationMode == DeviceConfigurationMode.Data_Logging ? "EnterBatchSize" : "WaitForDevicePresent";
            transition.OnCancel = CancelActivityId;
            stateMachine.AddTransition("AddSpecificLabelData", transition);
            stateMachine.ModifyTransition("ValidateDirectPrinterAfterOpenFile", TransitionType.Supplementary, "AddSpecificLabelData");
        }
        else if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Data_Logging)
        {
            // Without the NFC feature, only non-Data_Logging modes re-point the Supplementary
            // outcome, sending it straight to device waiting. Data_Logging mode keeps the routing
            // built by GetStateMachine.
            stateMachine.ModifyTransition("ValidateDirectPrinterAfterOpenFile", TransitionType.Supplementary, "WaitForDevicePresent");
        }
        // Outside Data_Logging mode there is no batch handling. DataLogging's Supplementary
        // outcome is sent to DoneAndWaitForDeviceLeave, and the three batch activities are
        // removed.
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Data_Logging)
        {
            stateMachine.ModifyTransition("DataLogging", TransitionType.Supplementary, "DoneAndWaitForDeviceLeave");
            stateMachine.RemoveActivity("EnterBatchSize");
            stateMachine.RemoveActivity("BatchCompletedGuard");
            stateMachine.RemoveActivity("FinishBatch");
        }
        // A null or empty SelectedLanguage gives the invariant culture. Otherwise
        // CreateSpecificCulture maps the name to a specific culture, for example "de" becomes
        // "de-DE"; an unknown name throws CultureNotFoundException.
        stateMachine.CurrentCultureInfo = !string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : CultureInfo.InvariantCulture;
    }
}
