/*
 * Builds the device-configuration workflow as a state machine of named activities. Each transition
 * wraps one activity and maps its outcomes (success, failure, cancel, skip, retry) to the id of
 * the next activity. GetStateMachine builds the full default graph. ModifyStateMachine then
 * rewires or removes states on that graph according to settings in the WorkflowStorage, so it must
 * run on a machine from GetStateMachine. Every activity gets the same WorkflowStorage instance,
 * which is how they pass results along the per-device loop: wait for device, communicate,
 * identify, write, verify, label, log, then go to the next device or finish the batch.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Scheduler.Activity;
using Security.Activity;
using StateMachineHandler;
using System.Collections.Generic;
using System.Globalization;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

internal partial class WorkflowStateMachineFactory2 : IAbstractStateMachineFactory
{ 

    /// <summary>
    /// Activity ids used both as transition keys and as outcome targets. Only the string values
    /// reach the state machine, and some differ from their constant names:
    /// CHECK_IF_DEVICE_MATCHES_FILE is "CheckIfFeaturesMatchFile" and GENERATE_LABEL_IMAGE is
    /// "GenerateLabelData". They are protected, so derived factories can refer to the same states.
    /// </summary>
    protected const string PREPARE_SYSTEM = "PrepareSystem";
    protected const string OPEN_FILE = "OpenFile";
    protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
    protected const string INITIALIZE_FIRST_TIME_COMMUNICATION = "InitializeFirstTimeCommunication";
    protected const string INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME = "InitializeCommunicationAfterFirstTime";
    protected const string WAIT_FOR_CONNECTED_DEVICE = "WaitForConnectedDevice";
    protected const string IDENTIFY_DEVICE = "IdentifyDevice";
    protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
    protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
    protected const string HANDLE_OWP = "HandleOemWriteProtection";
    protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
    protected const string TRACEABILITY = "Traceability";
    protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
    protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
    protected const string EXECUTE_SCHEDULE = "ExecuteSchedule";
    protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
    protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
    protected const string DONE_AND_CONNECT_NEXT_DEVICE = "DoneAndConnectNextDevice";
    protected const string STOP = "Stop";
    protected const string RESET_SHORTADDRESS = "ResetShortAddress";
    protected const string DALI_FACTORY_NEW = "DaliFactoryNew";
    protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
    protected const string FINISH_BATCH = "FinishBatch";
    protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    protected const string READ_FEATURE_DATA = "ReadFeatureData";
    protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    protected const string CHECK_DEVICE_PRESENT = "CheckDevicePresent";
    protected const string DATA_LOGGING = "DataLogging";
    /// <summary>
    /// DATA_LOGGING, DATA_LOGGING_WAIT_FOR_DEVICE and DATA_LOGGING_ON_CANCEL all run a
    /// DataLoggingActivity. They differ only in where control goes afterwards: the batch guard, the
    /// wait for the next device, or the default restart activity.
    /// </summary>
    protected const string DATA_LOGGING_WAIT_FOR_DEVICE = "DataLoggingWaitForDevice";
    protected const string DATA_LOGGING_ON_CANCEL = "DataLoggingCancel";
    protected const string PRINTING = "Printing";
    protected const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";
    protected const string LOAD_SCHEDULE = "LoadSchedule";
    protected const string CHECK_SCHEDULE = "CheckSchedule";
    protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
    /// <summary>
    /// Two ids run separate ValidateDirectPrinterActivity instances at different points: after a
    /// file is opened and before each print.
    /// </summary>
    protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
    protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";
    protected const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";

    /// <summary>
    /// Target for most cancel outcomes and for the end of cancel logging. It is read as each
    /// transition is built, so an override in a derived factory changes every such target at once.
    /// The default sends a cancelled run back to file selection.
    /// </summary>
    protected virtual string DefaultNextActivityId => OPEN_FILE; 

    /// <summary>
    /// Creates a new machine on each call with the complete default graph. waitForUserInput goes to
    /// almost every activity, while ignoreWarnings reaches only IdentifyDeviceActivity. Start,
    /// final and shutdown ids are set at the end.
    /// </summary>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        // Entry state. A failure here ends the workflow at STOP.
        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
                                    {
                                        OnSuccess = OPEN_FILE,
                                        OnFailure = STOP
                                    });

        // With the default DefaultNextActivityId, a cancel here targets OPEN_FILE itself, so the
        // file step is simply entered again.
        stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
                                 {
                                     OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
                                     OnFailure = STOP,
                                     OnCancel  = DefaultNextActivityId
                                 });

        // Success and skip both continue to LOAD_SCHEDULE. Retry repeats the printer check.
        stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = LOAD_SCHEDULE,
            OnFailure= STOP,
            OnCancel = DefaultNextActivityId,
            OnSkip = LOAD_SCHEDULE,
            OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
        });

        stateMachine.AddTransition(LOAD_SCHEDULE, new Transition(new LoadScheduleFileActivity(workflowStorage,waitForUserInput))
                                                  {
                                                      OnSuccess = CHECK_SCHEDULE,
                                                      OnFailure = STOP,
                                                      OnCancel  = DefaultNextActivityId
                                                  });

        // ModifyStateMachine can later point this success at ADD_SPECIFIC_LABEL_DATA or
        // WAIT_FOR_CONNECTED_DEVICE, and ENTER_BATCH_SIZE is then bypassed or removed.
        stateMachine.AddTransition(CHECK_SCHEDULE, new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
                                    {
                                        OnSuccess = ENTER_BATCH_SIZE,
                                        OnFailure = STOP,
                                        OnCancel = DefaultNextActivityId
                                    });

        // Retry re-enters batch-size entry. Only success, cancel and retry targets are set.
        stateMachine.AddTransition(ENTER_BATCH_SIZE, new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
                                    {
                                        OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
                                        OnCancel = DefaultNextActivityId,
                                        OnRetry = ENTER_BATCH_SIZE
                                    });

        // Start of the per-device loop. Every skip from later steps returns here through
        // DATA_LOGGING_WAIT_FOR_DEVICE.
        stateMachine.AddTransition(WAIT_FOR_CONNECTED_DEVICE, new Transition(new WaitForConnectedDeviceActivity(workflowStorage, waitForUserInput))
                                        {
                                            OnSuccess = INITIALIZE_FIRST_TIME_COMMUNICATION,
                                            OnCancel = DefaultNextActivityId
                                        });

        // In the default graph, DONE_AND_CONNECT_NEXT_DEVICE success and FINALIZE_COMMUNICATION
        // retry also come back here. ModifyStateMachine may redirect both.
        stateMachine.AddTransition(INITIALIZE_FIRST_TIME_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = IDENTIFY_DEVICE,
            OnCancel = DefaultNextActivityId,
            OnFailure = STOP
        });

        // Identification is the only step that receives ignoreWarnings and the application
        // profile. Retry repeats identification on the same connection.
        stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, workflowStorage.ApplicationProfile))
        {
            OnSuccess = GET_DEVICE_PROPERTIES,
            OnFailure = STOP,
            OnCancel = DefaultNextActivityId,
            OnRetry = IDENTIFY_DEVICE
        });

        // From this state on, a cancel first logs data through DATA_LOGGING_ON_CANCEL instead of
        // jumping straight to DefaultNextActivityId. This activity gets the device-properties
        // logging flag in place of waitForUserInput.
        stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, workflowStorage.DataLoggingReadDevicePropertiesEnabled))
        {
            OnSuccess = IDENTICAL_DEVICE_COMPARISON,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP
        });

        // Retry from this step and the next three goes back to WAIT_FOR_CONNECTED_DEVICE rather
        // than repeating the step, so the operator can connect another device.
        stateMachine.AddTransition(IDENTICAL_DEVICE_COMPARISON, new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        // ModifyStateMachine can make this the direct successor of
        // INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME, which skips identification and comparison for
        // later devices.
        stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CONVERT_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = HANDLE_OWP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        // Also the success target of CHECK_DEVICE_PRESENT when that shortcut is added.
        stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_ACCESS_LEVEL,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        // Only success and cancel targets are set for setting the access level.
        stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage,waitForUserInput))
                                      {
                                          OnSuccess = TRACEABILITY,
                                          OnCancel = DATA_LOGGING_ON_CANCEL
                                      });

        // From traceability through printing, skip goes to DATA_LOGGING_WAIT_FOR_DEVICE, which
        // logs the device and waits for the next one without finishing the remaining steps.
        stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
                                {
                                     OnSuccess = WRITE_FEATURE_DATA,
                                     OnFailure = STOP,
                                     OnCancel =  DATA_LOGGING_ON_CANCEL,
                                     OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                     OnRetry = TRACEABILITY
                                });

        stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
                                 {
                                     OnSuccess = VERIFY_FEATURE_DATA,
                                     OnFailure = STOP,
                                     OnCancel =  DATA_LOGGING_ON_CANCEL,
                                     OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                     OnRetry = WRITE_FEATURE_DATA
                                 });

        // Retry jumps back to CONVERT_FEATURE_DATA, not to VERIFY_FEATURE_DATA. A failed
        // verification then runs conversion, OWP handling, access level, traceability and writing
        // again before verifying once more.
        stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
                                                       {
                                                           OnSuccess = READ_FEATURE_DATA,
                                                           OnFailure = STOP,
                                                           OnCancel =  DATA_LOGGING_ON_CANCEL,
                                                           OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                                           OnRetry = CONVERT_FEATURE_DATA
                                                       });

        // When a scheduler file is configured, ModifyStateMachine redirects this success to
        // EXECUTE_SCHEDULE, which then continues to RESET_SHORTADDRESS.
        stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = RESET_SHORTADDRESS,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE, 
            OnRetry = READ_FEATURE_DATA
        });

        stateMachine.AddTransition(RESET_SHORTADDRESS, new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DALI_FACTORY_NEW,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = RESET_SHORTADDRESS
        });

        // Only success and failure targets are set here.
        stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = RESET_ACCESS_LEVEL,
            OnFailure = STOP
        });

        // Only success is set, so this step always continues to finalizing communication.
        stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
                                        {
                                            OnSuccess = FINALIZE_COMMUNICATION,
                                        });

        // Retry starts communication again from INITIALIZE_FIRST_TIME_COMMUNICATION.
        // ModifyStateMachine may redirect it to INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME.
        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                                 {
                                     OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                                     OnCancel = DATA_LOGGING_ON_CANCEL,
                                     OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                     OnRetry = INITIALIZE_FIRST_TIME_COMMUNICATION
                                 });

        // Label data is produced first, then the label image, then the printer is validated, and
        // only then printing runs. Each step has its own retry that repeats itself.
        stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
                                 {
                                    OnSuccess = GENERATE_LABEL_IMAGE,
                                    OnFailure = STOP,
                                    OnCancel = DATA_LOGGING_ON_CANCEL,
                                    OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                    OnRetry  = GENERATE_AND_EXPORT_LABEL_DATA
                                 });

        stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new WorkflowGenerateLabelImageActivity(workflowStorage, waitForUserInput))
        {
             OnSuccess    = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
             OnFailure    = STOP,
             OnCancel     = DATA_LOGGING_ON_CANCEL,
             OnRetry      = GENERATE_LABEL_IMAGE
        });

        stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = PRINTING,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
        });

        stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
                                 {
                                    OnSuccess = ASSIGN_CONFIG_RESULT,
                                    OnFailure = STOP,
                                    OnCancel = DATA_LOGGING_ON_CANCEL,
                                    OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                    OnRetry = PRINTING
                                 });

        // Only success is set. The configuration result is stored before logging, so DATA_LOGGING
        // runs after it.
        stateMachine.AddTransition(ASSIGN_CONFIG_RESULT, new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DATA_LOGGING
        });

        // In any mode other than Data_Logging, ModifyStateMachine points this success at
        // DONE_AND_CONNECT_NEXT_DEVICE and removes the guard.
        stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = BATCH_COMPLETED_GUARD,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = DATA_LOGGING
        });

        // Failure is not an error here. It is the branch that goes back into the device loop
        // through DONE_AND_CONNECT_NEXT_DEVICE, while success leaves it through FINISH_BATCH.
        stateMachine.AddTransition(BATCH_COMPLETED_GUARD, new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
                                  {
                                   OnSuccess = FINISH_BATCH,
                                   OnFailure = DONE_AND_CONNECT_NEXT_DEVICE
                                  });

        // By default, the next device starts at first-time communication and does not pass
        // WAIT_FOR_CONNECTED_DEVICE. Several blocks in ModifyStateMachine overwrite this success
        // target, and the last one to run wins.
        stateMachine.AddTransition(DONE_AND_CONNECT_NEXT_DEVICE, new Transition(new DoneAndConnectNextDeviceActivity(workflowStorage, waitForUserInput))
                                  {
                                    OnSuccess = INITIALIZE_FIRST_TIME_COMMUNICATION,
                                    OnCancel  = DefaultNextActivityId
                                  });

        // Targets OPEN_FILE directly, not DefaultNextActivityId, so an override of that property
        // does not change where a finished batch goes.
        stateMachine.AddTransition(FINISH_BATCH, new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
                                  {
                                     OnSuccess = OPEN_FILE 
                                  });

        // STOP has no outgoing targets. It is registered below as the only final activity and as
        // the shutdown activity.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
        // Success and skip both lead to DefaultNextActivityId, so a cancelled device is logged and
        // then the run restarts from the default activity. Retry repeats the logging.
        stateMachine.AddTransition(DATA_LOGGING_ON_CANCEL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
                                                 {OnSuccess = DefaultNextActivityId, OnSkip= DefaultNextActivityId, OnRetry=DATA_LOGGING_ON_CANCEL });

        // Logs the skipped device and then waits for the next one, whether logging succeeds or is
        // skipped.
        stateMachine.AddTransition(DATA_LOGGING_WAIT_FOR_DEVICE, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
                                   {
                                       OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
                                       OnSkip    = WAIT_FOR_CONNECTED_DEVICE,
                                       OnRetry   = DATA_LOGGING_WAIT_FOR_DEVICE
                                   });

        // Execution starts at PREPARE_SYSTEM, not at DefaultNextActivityId, which is used only as
        // a cancel target.
        stateMachine.StartActivityId = PREPARE_SYSTEM;

        stateMachine.FinalActivitiesIds = new List<string>() { STOP };
        stateMachine.ShutdownActivityId = STOP;

        return stateMachine;
    }

    /// <summary>
    /// Applies the configuration-dependent changes in a fixed order. Later blocks overwrite
    /// DONE_AND_CONNECT_NEXT_DEVICE success set by earlier ones. Example: with CheckDevicePresent
    /// true, IdentifyAlways false and WriteAndVerify false, the third block points it at
    /// CHECK_DEVICE_PRESENT. If data logging with device properties is also enabled, the logging
    /// block removes that state and points it back at INITIALIZE_FIRST_TIME_COMMUNICATION.
    /// </summary>
    public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // True when at least one of the two scheduler file locations is non-empty.
        // EXECUTE_SCHEDULE is then placed between READ_FEATURE_DATA and RESET_SHORTADDRESS.
        if (!(string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation) && string.IsNullOrEmpty(workflowStorage.SingleShotSchedulerFileLocation)) )
        {
            stateMachine.AddTransition(EXECUTE_SCHEDULE, new Transition(new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
                                            {
                                                OnSuccess = RESET_SHORTADDRESS,
                                                OnFailure = STOP,
                                                OnCancel = DATA_LOGGING_ON_CANCEL,
                                                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                                                OnRetry = EXECUTE_SCHEDULE
                                            });
            stateMachine.ModifyTransition(READ_FEATURE_DATA, TransitionType.OnSuccess, EXECUTE_SCHEDULE);
        }

        // The shortcut for later devices applies only when identification is not forced for every
        // device.
        if (!workflowStorage.WorkflowConfiguration.IdentifyAlways)
        {
            // Without a device-present check, later devices use a second communication state whose
            // success jumps to CHECK_IF_DEVICE_MATCHES_FILE. This skips identification, property
            // reading and identical-device comparison. The finalize retry uses the same shortcut.
            if (!workflowStorage.WorkflowConfiguration.CheckDevicePresent)
            {
                stateMachine.AddTransition(INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                    OnCancel = DefaultNextActivityId,
                    OnFailure = STOP
                });

                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME);
                stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME);
            }
        }

        // With the device-present check, the shortcut is added only when identification is not
        // forced and WriteAndVerify is off. Otherwise DONE_AND_CONNECT_NEXT_DEVICE keeps its
        // earlier target.
        if (workflowStorage.WorkflowConfiguration.CheckDevicePresent)
        {
            if (!workflowStorage.WorkflowConfiguration.IdentifyAlways && !workflowStorage.WorkflowConfiguration.WriteAndVerify)
            {
                // Success jumps straight to HANDLE_OWP and skips communication setup,
                // identification, comparison, matching and conversion. Failure and retry both
                // repeat the check, so it loops until a device is found or the step is cancelled.
                stateMachine.AddTransition(CHECK_DEVICE_PRESENT, new Transition(new CheckIfDevicePresentActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = HANDLE_OWP,
                    OnCancel =  DefaultNextActivityId,
                    OnFailure = CHECK_DEVICE_PRESENT,
                    OnRetry = CHECK_DEVICE_PRESENT
                });

                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, CHECK_DEVICE_PRESENT);
            }
        }

        // When this check holds, ADD_SPECIFIC_LABEL_DATA is inserted after CHECK_SCHEDULE. Its
        // success target depends on the mode: Data_Logging still goes through
        // ENTER_BATCH_SIZE, and every other mode goes straight to WAIT_FOR_CONNECTED_DEVICE.
        if (NfcButtonFeatureIsAvailable(workflowStorage))
        {
            stateMachine.AddTransition(ADD_SPECIFIC_LABEL_DATA, new Transition(new AddSpecificLabelDataActivity(workflowStorage,waitForUserInput))
                                                     {
                                                         OnSuccess = workflowStorage.ConfigurationMode == DeviceConfigurationMode.Data_Logging ? ENTER_BATCH_SIZE : WAIT_FOR_CONNECTED_DEVICE,
                                                         OnCancel = DefaultNextActivityId
                                                     });
            stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, ADD_SPECIFIC_LABEL_DATA);
        }
        else if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Data_Logging)
            stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, WAIT_FOR_CONNECTED_DEVICE);

        // Every mode other than Data_Logging drops the batch steps. Logging now leads
        // directly to the next device, and the batch-size, guard and finish states are removed.
        // The redirect on the next line has to come before the removals so DATA_LOGGING no longer
        // points at BATCH_COMPLETED_GUARD once it is gone.
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Data_Logging)
        {

            stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSuccess, DONE_AND_CONNECT_NEXT_DEVICE);

            stateMachine.RemoveActivity(ENTER_BATCH_SIZE);
            stateMachine.RemoveActivity(BATCH_COMPLETED_GUARD);
            stateMachine.RemoveActivity(FINISH_BATCH);

            // With IdentifyAlways, each following device is sent again through first-time
            // communication and full identification.
            if (workflowStorage.WorkflowConfiguration.IdentifyAlways)
            {
                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
            }
        }

        // Logging device properties needs GET_DEVICE_PROPERTIES for every device. When
        // identification is not forced, this block undoes the shortcut the earlier blocks may have
        // added.
        if (workflowStorage.DataLoggingEnabled &&
            workflowStorage.DataLoggingReadDevicePropertiesEnabled && !workflowStorage.WorkflowConfiguration.IdentifyAlways)
        {
            if (workflowStorage.WorkflowConfiguration.CheckDevicePresent)
            {
                // Reverses the device-present shortcut: the state is removed and the next device
                // goes through first-time communication again.
                stateMachine.RemoveActivity(CHECK_DEVICE_PRESENT);
                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
            }
            else
            {
                // Reverses the after-first-time shortcut: both the next-device success and the
                // finalize retry go back to INITIALIZE_FIRST_TIME_COMMUNICATION.
                stateMachine.RemoveActivity(INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME);
                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
                stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, INITIALIZE_FIRST_TIME_COMMUNICATION);
            }
        }


        // A null or empty language uses the invariant culture. Otherwise CreateSpecificCulture is
        // used, which maps a neutral name such as "de" to a specific culture such as de-DE and
        // throws CultureNotFoundException for a name it does not recognize.
        stateMachine.CurrentCultureInfo = string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ?
                                                CultureInfo.InvariantCulture :
                                                CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage);
    }


}
