namespace ActivitiesInterface
{
    /// <summary>
    /// The error a step reports to the user of the Express program, as its number in GuiMessage.
    /// The feature steps put the number of their ExitCode there, so an error that means the same
    /// as an exit code has that number; the others follow after every exit code.
    /// </summary>
    public enum ErrorCode
    {
        CommunicationLoggerError = 100,
        DeviceLayerError,
        ErrorDaliDeviceContainsControlsInterfaceSelection,
        ErrorFailedLightLevel10VOnOffSupportedDoesNotExist,
        ExportTaskFailed,
        FailedAlreadyConfigured,
        FailedDatabaseError,
        FailedDetectionTimeOut,
        FailedFeatureDoesNotExist,
        FailedFeatureIsReadOnly,
        FailedInconsistentIp,
        FailedMultipleDevicesDetected,
        FailedMultipleInterfacesConnected,
        FailedNfcStateVariableMissing,
        FailedOldProduct,
        FailedPolicyError,
        FailedProtocolNotKnown,
        FailedReadingUnknownProduct,
        FailedTaskExecution,
        FailedToReadAreaData,
        FailedToReadValue,
        FailedToWriteDevice,
        FailedUnsupportedIdentifier,
        FailedWriteProfileUsed,
        FeatureWriteNotAllowedWithFactoryNew,
        ImportTaskFailed,
        PrintingError,
        SpecificErrorDetectionTimeOut,
        SpecificErrorIpNotFound,
        SpecificErrorMultipleDevicesFound,
        SpecificErrorMultipleIpsForIpSwitching,
        SpecificErrorNoDefaultPrinter,
        SpecificErrorNoInterfacesConnected,
        SpecificErrorNoMatchingIp,
        SpecificErrorPrinterNotConnected,
        SpecificErrorProductNotWritten,
        SpecificErrorVirtualDeviceDoesNotContainLanralinFeature,
        SpecificErrorDeviceDoesNotContainLanralinFeature = (int)ExitCode.LanralinFeatureNotIncluded,
        LanralinDimLevelReadingFailed = (int)ExitCode.ReadingFromDeviceFailed,
        SpecificErrorPostWriteVerificationFailed = (int)ExitCode.VerifyFailed,
        FailedFeatureInvalidValue = (int)ExitCode.DataToWriteIsBad,
    }
}
