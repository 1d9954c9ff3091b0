/*
 * Gives error messages a stable numeric code by matching their exact text against known error
 * texts from three resource classes. When the type is first used, its static constructor walks
 * three fixed lists and stores each text in one shared dictionary, numbered from 100, 200 or 300
 * in steps of 3. Callers then pass a message to PrefixWithErrorNumber. A message found in the
 * dictionary comes back with its number in front, and any other message comes back unchanged. The
 * dictionary is filled only once, so later changes to the lists have no effect on the numbers.
 */
using Languages.Resources;
using System.Collections.Generic;

namespace Languages
{
    public static class Languages
    {
        /// <summary>
        /// First number for each list, passed to the list-walking AddError. 100, 200 and 300 leave
        /// remainders 1, 2 and 0 when divided by 3. Since every step adds 3, numbers from different
        /// lists can never be equal, even if a list grows past the start of the next block.
        /// </summary>
        const int START_AT_100 = 100;
        const int START_AT_200 = 200;
        const int START_AT_300 = 300;

        /// <summary>
        /// Maps each known error text to its number. It is empty until the static constructor fills
        /// it, and after that it is only read. Keys use the default string comparer, so matching is
        /// exact and case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, int> _errors = new Dictionary<string, int> { };

        /// <summary>
        /// Error texts numbered from 100. An entry's number depends on its position in the list, so
        /// inserting or reordering entries changes the numbers of every later entry.
        /// </summary>
        private static readonly List<string> _componentStringsErrors = new List<string>
           {
               ComponentStrings.DeviceLayer_Activity_CheckIfDevicePresentActivity_NoDeviceFound,
               ComponentStrings.DeviceLayer_Activity_FinalizeCommunicationActivity_Failed,
               ComponentStrings.DeviceLayer_Activity_FinalizeCommunicationActivity_MultiOneDirtyBitsInvalid,
               ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivity_ConversionFailure,
               ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_UnableToDiscover,
               ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_UnsupportedDevice,
               ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_MultipleDevicesFound,
               ComponentStrings.DeviceLayer_Activity_ResetShortAddressActivity_ResetFailure,
               ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivity_NoFeatures,
               ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivity_InterfacesFailure,
               ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivity_UnknownFeaturesInFile,
               ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Failure,
               ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_PasswordNotRequired,
               ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Error,
               ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_NoFeaturesToRead,
               ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_ReadFailure,
               ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileIsNullOrEmpty,
               ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileDoesNotExist,
               ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_WrongFileOrCorrupt,
               ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_DuplicateFeatures,
               ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureNotSupported,
               ComponentStrings.FeaturesHandler_Activity_SetFeatureWriteFlagsActivity_MultiOneDirtyBitsInvalid,
               ComponentStrings.FeaturesHandler_Activity_SetFeatureWriteFlagsActivity_RecoveringDeviceFailed,
               ComponentStrings.FeaturesHandler_Activity_WriteFeatureDataActivity_NoFeaturesToWrite,
               ComponentStrings.FeaturesHandler_Activity_WriteFeatureDataActivity_LoadedFeatureDataDoesNotMatchTheDevice,
               ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError,
               ComponentStrings.WorkflowCore_Activity_DaliFactoryNewActivity_ResetFailure,
               ComponentStrings.WorkflowCore_Activity_CalmeVioInputExporterActivity_ErrorCreatingExportFile,
               ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToGenerateLabelData,
               ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToExportLabelData,
               ComponentStrings.WorkflowCore_Activity_UniqueIdCheckActivity_DeviceAlreadyConfigured,
               ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidSchedulerFile,
               ComponentStrings.Traceability_Activity_TraceabilityActivity_Failure,
               ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivityContainsInvalidData,
               ComponentStrings.BarcodeScanning_ScannedFileDoesNotExist,
               ComponentStrings.BarcodeScanning_FilesWithDifferentExtensionAreFound,
               ComponentStrings.DeviceLayer_Activity_InitializeCommunicationActivity_Failure,
               ComponentStrings.FeaturesHandler_Activity_SetFeatureWriteFlagsActivity_ConnectionError,
               ComponentStrings.FeaturesHandler_Activity_SetFeatureWriteFlagsActivity_CommunicationError,
               ComponentStrings.FeaturesHandler_Activity_LoadProjectFileActivity_WrongFileOrCorrupt,
               ComponentStrings.FeaturesHandler_Activity_LoadProjectFileActivity_ProjectFileNotExist,
               ComponentStrings.FeaturesHandler_Activity_VerifyFeatureDataActivity_VerifyFailure,
               ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_SupportsWriteProtectionError,
               ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_NoSupportedDevices,
               ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Device_Owp_Initialization_Failed,
               ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_OWP_Is_Not_Enabled_In_Connected_Device,
               ComponentStrings.DeviceLayer_Activity_InitializeCommunicationActivity_IdentificationErrorUnsupportedDevice,
               ComponentStrings.Scheduler_Activity_CheckSchedulerFileActivity_InfiniteLoop,
               ComponentStrings.Scheduler_Activity_LoadScheduleActivity_InvalidSchedulerFile,
               ComponentStrings.GenerateLabelImageActivity_LabelCannotBeCreated,
               ComponentStrings.ValidateDirectPrinterActivity_PrinterIsNoLongerConnected,
               ComponentStrings.PrintingActivity_PrintingErrorOccurred
           };

        /// <summary>
        /// Error texts numbered from 200. As with the other lists, position sets the number, so new
        /// entries belong at the end if existing numbers must stay the same.
        /// </summary>
        private static readonly List<string> _workflowStringsErrors = new List<string>
           {
               WorkflowStrings.DataLoggingView_FileAlreadyExists,
               WorkflowStrings.DataLoggingView_AppdingToFileFailed,
               WorkflowStrings.DataLoggingView_SavingFailed,
               WorkflowStrings.DataLoggingView_NotValidXml,
               WorkflowStrings.PrepareSystemView_DataLoggingNotSupportedWithMultiDevice,
               WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll,
               WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify,
               WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew,
               WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided,
               WorkflowStrings.WorkflowFileValidator_CalmeVioPathDoesNotExist,
               WorkflowStrings.WorkflowCore_WorkflowFileCouldNotBeParsed,
               WorkflowStrings.WorkflowConfigurator_SupportedDevicesFileNotFound,
               WorkflowStrings.WorkflowConfigurator_SupportedDevicesFilePathNotFound,
               WorkflowStrings.WorkflowConfigurator_SupportedDevicesFileWrongOrCorrupt,
               WorkflowStrings.WorkflowConfigurator_SchedulerFilePathNotFound,
               WorkflowStrings.WorkflowConfigurator_SchedulerFileWrongOrCorrupt,
               WorkflowStrings.WorkflowConfigurator_UnableToCreateLabelDataFolder,
               WorkflowStrings.WorkflowConfigurator_LabelDataFolderNotSet,
               WorkflowStrings.WorkflowConfigurator_BarcodeReadingFeaturesFilesFolderNotSet,
               WorkflowStrings.WorkflowConfigurator_BarcodeReadingFeaturesFilesFolderNotFound,
               WorkflowStrings.WorkflowConfigurator_UnableToCreateDataLoggingFileDataFolder,
               WorkflowStrings.WorkflowConfigurator_DataLoggingFolderNotSet,
               WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound,
               WorkflowStrings.WorkflowFileParser_WorkflowFilePathNotFound,
               WorkflowStrings.ConfigFileErrorView_InvalidConfigFileLoaded,
               WorkflowStrings.DatabaseErrorView_DatabaseError,
               WorkflowStrings.DeviceInfoMismatchErrorView_DeviceInfoMismatchError,
               WorkflowStrings.FeatureDataDoesNotMatchDeviceView_FeatureDataDoesNotMatchDevice,
               WorkflowStrings.FinalizingCommunicationErrorView_FinalizeCommunicationFailed,
               WorkflowStrings.IdentificationCollisionOnShortAddressView_CollisionNotification,
               WorkflowStrings.IdentificationErrorMultipleDevicesView_MultipleDevicesConnected,
               WorkflowStrings.ReadErrorView_ReadFailed,
               WorkflowStrings.SystemErrorView_SystemError,
               WorkflowStrings.WriteErrorView_WriteFailed,
               WorkflowStrings.FeatureMismatchErrorView_FeatureDifferenceMessage,
               WorkflowStrings.WorkflowConfigTemplateIsUsed,
               WorkflowStrings.WorkflowConfigIsNotProvided,
               WorkflowStrings.WorkflowConfigMandatoryFieldsMissing,
               WorkflowStrings.WorkflowConfigInstallationFolderIsUsed,
               WorkflowStrings.App_PreferencesFileLoadFailure,
               WorkflowStrings.WorkflowConfiguration_ConfigurationChoiceError,
               WorkflowStrings.PolicyErrorView_PolicyError,
               WorkflowStrings.IdenticalDeviceComparison_Activity_DevicesNotTheSame,
               WorkflowStrings.VerifyErrorView_VerificationFailed,
               WorkflowStrings.ProjectFileValidation_Activity_InvalidBatchSize,
               WorkflowStrings.ProjectFileValidation_Activity_LabelPrintingNotEnabled,
               WorkflowStrings.WorkflowConfigurator_PrinterNotSelected,
               WorkflowStrings.WorkflowConfigurator_SelectedPrinterNotConnected,
               WorkflowStrings.Workflowconfigurator_NoLabelContentItemIsSelected,
               WorkflowStrings.WorkflowConfigurator_NoPrinterInstalled,
               WorkflowStrings.WorkflowConfigurator_SelectedPrinterIsNotInstalled,
           };

        /// <summary>
        /// Error texts numbered from 300. For example, the third entry gets 300 + 3 * 2 = 306.
        /// </summary>
        private static readonly List<string> _multiOneBasicStringsErrors = new List<string>
           {
               MultiOneBasicStrings.ReadLanralinValueActivity_CreateLanralinFeatureActivity_DeviceDoesNotContainLanralinFeature,
               MultiOneBasicStrings.ReadLanralinValueActivity_ReadingLANRALINFailed,
               MultiOneBasicStrings.CreateLanralinFeatureActivity_InvalidLANRALINValue,
               MultiOneBasicStrings.NoSupportedInterfaceConnected,
               MultiOneBasicStrings.MultipleSupportedInterfacesConnected,
           };

        /// <summary>
        /// Runs once, before the first use of any member. The order of the three calls matters only
        /// when the same text is in more than one list, because the first list to add a text keeps
        /// its number.
        /// </summary>
        static Languages()
        {
            // Component texts go in first, so a text shared with a later list is numbered in the
            // 100 block.
            AddError(_componentStringsErrors, START_AT_100);
            AddError(_workflowStringsErrors, START_AT_200);
            AddError(_multiOneBasicStringsErrors, START_AT_300);
        }

        /// <summary>
        /// Hands out the live list. Changing it after the static constructor has run does not
        /// update the numbers in _errors.
        /// </summary>
        internal static List<string> WorkflowStringsErrors
        {
            get { return _workflowStringsErrors; }
        }

        /// <summary>
        /// Hands out the live component list. Like the other properties, changes made through it
        /// are not reflected in the dictionary.
        /// </summary>
        internal static List<string> ComponentStringsErrors
        {
            get { return _componentStringsErrors; }
        }

        /// <summary>
        /// Hands out the live list of the 300 block, with the same rule that later changes do not
        /// renumber anything.
        /// </summary>
        internal static List<string> MultiOneBasicStringsErrors
        {
            get { return _multiOneBasicStringsErrors; }
        }

        /// <summary>
        /// Public entry point. The message must equal a stored resource text exactly, as that text
        /// was read when the type was first used. A null message reaches Dictionary.ContainsKey,
        /// which throws ArgumentNullException.
        /// </summary>
        public static string PrefixWithErrorNumber(string msg)
        {
            return AddError(msg, _errors);
        }

        /// <summary>
        /// Gives each text in errorList the number startAt + 3 * position. For example, with
        /// startAt 100 the third entry gets 106.
        /// </summary>
        private static void AddError(List<string> errorList, int startAt)
        {
            var start = startAt;
            foreach (string s in errorList)
            {
                // When the same text is already stored, from this list or an earlier one, the
                // first number is kept. Without this check, Dictionary.Add would throw inside the
                // static constructor and the type could not be used.
                if (_errors.ContainsKey(s) == false)
                {
                    _errors.Add(s, start);
                }
                // The counter moves on even when a duplicate is skipped. This keeps each entry's
                // number tied to its position rather than to how many texts were actually added.
                start = start + 3;
            }
        }

        /// <summary>
        /// Looks up msg in the given dictionary, which is always _errors here, and builds the
        /// prefixed text. It does nothing else, despite sharing its name with the list-walking
        /// overload.
        /// </summary>
        private static string AddError(string msg, Dictionary<string, int> errorList)
        {
            string returnMsg;
            if (errorList.ContainsKey(msg))
            {
                // Builds the number in parentheses, a space, then the original text. For example,
                // a text stored under 203 becomes "(203) " followed by that text.
                returnMsg = string.Format(@"({0}) {1}", errorList[msg], msg);
            }
            else
            {
                // Unknown messages pass through untouched, so callers can send every message here
                // without checking first whether it is a numbered error.
                returnMsg = msg;
            }
            return returnMsg;
        }
    }
}
