/*
 * Turns error codes, given as numeric strings, into user-facing messages. Each dictionary entry
 * pairs an ErrorCode with a flag and a resource text. The one-argument lookup formats flagged
 * texts with the code string as {0} and returns unflagged texts unchanged. The two-argument lookup
 * formats any listed text with the caller's parameters. A code that is not a number, not a defined
 * ErrorCode value or not listed comes back as the input string itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using Languages.Resources;

namespace MultiOneExpress
{
    internal static class ErrorCodeToTextMapper
    {
        /// <summary>
        /// Texts are read from the resource classes once, when this type is first used, so they
        /// reflect the culture current at that moment. Several codes share one text, for example
        /// the two multiple-device codes. Item1 only affects the one-argument overload; the
        /// two-argument overload ignores it.
        /// </summary>
        private static readonly Dictionary<ErrorCode, Tuple<bool, string>> _errorTextDictionary = new Dictionary<ErrorCode, Tuple<bool, string>>
        {
            {ErrorCode.SpecificErrorProductNotWritten, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.SpecificErrorPostWriteVerificationFailed, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_UseMOEngineering)},
            {ErrorCode.SpecificErrorDetectionTimeOut, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToDetectTheProduct_CloseAndStart)},
            {ErrorCode.SpecificErrorNoMatchingIp, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToDetectTheProduct_CloseAndStartAgain)},
            {ErrorCode.SpecificErrorIpNotFound, new Tuple<bool, string>(true, MultiOneExpressStrings.ProductNotKnown_CheckForUpgrade)},
            {ErrorCode.SpecificErrorMultipleIpsForIpSwitching, new Tuple<bool, string>(false, ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_MultipleDevicesFound)},
            {ErrorCode.FailedToReadAreaData, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_UseMOEngineering)},
            {ErrorCode.FailedWriteProfileUsed, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_UseMOEngineering)},
            {ErrorCode.FailedUnsupportedIdentifier, new Tuple<bool, string>(true, MultiOneExpressStrings.ProductNotKnown_CheckForUpgrade)},
            {ErrorCode.FailedToWriteDevice, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.FailedDetectionTimeOut, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToDetectTheProduct_CloseAndStart)},
            {ErrorCode.FailedMultipleDevicesDetected, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_UseMOEngineering)},
            {ErrorCode.FailedAlreadyConfigured, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_UseMOEngineering)},
            {ErrorCode.FailedFeatureDoesNotExist, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.FailedNfcStateVariableMissing, new Tuple<bool, string>(true, MultiOneExpressStrings.ProductNotKnown_CheckForUpgrade)},
            {ErrorCode.FailedOldProduct, new Tuple<bool, string>(true, MultiOneExpressStrings.ProductNotKnown_CheckForUpgrade)},
            {ErrorCode.ErrorFailedLightLevel10VOnOffSupportedDoesNotExist, new Tuple<bool, string>(false, SimplifiedWorkflowStrings.HandleOwpSimplifiedActivity_InitializationFailed)},
            {ErrorCode.FeatureWriteNotAllowedWithFactoryNew, new Tuple<bool, string>(true, MultiOneExpressStrings.ProductNotKnown_CheckForUpgrade)},
            {ErrorCode.FailedProtocolNotKnown, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.ExportTaskFailed, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.ImportTaskFailed, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.FailedTaskExecution, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain)},
            {ErrorCode.CommunicationLoggerError, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToDetectTheProduct_CloseAndStartAgain)},
            {ErrorCode.SpecificErrorMultipleDevicesFound, new Tuple<bool, string>(false, ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_MultipleDevicesFound)},
            {ErrorCode.FailedInconsistentIp, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToWriteTheProduct_UseMOEngineering)},
            {ErrorCode.DeviceLayerError, new Tuple<bool, string>(true, MultiOneExpressStrings.GenerateLabelImageActivity_LabelCannotBeCreated)},
            {ErrorCode.SpecificErrorPrinterNotConnected, new Tuple<bool, string>(true, MultiOneExpressStrings.ValidateDirectPrinterActivity_PrinterIsNoLongerConnected)},
            {ErrorCode.PrintingError, new Tuple<bool, string>(true, MultiOneExpressStrings.PrintingActivity_PrintingErrorOccurred)},
            {ErrorCode.SpecificErrorNoDefaultPrinter, new Tuple<bool, string>(true, MultiOneExpressStrings.SelectDefaultPrinterActivity_NoDefaultPrinter)},
            {ErrorCode.SpecificErrorDeviceDoesNotContainLanralinFeature, new Tuple<bool, string>(true, MultiOneExpressStrings.ReadLanralinValueActivity_CreateLanralinFeatureActivity_DeviceDoesNotContainLanralinFeature)},
            {ErrorCode.SpecificErrorVirtualDeviceDoesNotContainLanralinFeature, new Tuple<bool, string>(true, MultiOneExpressStrings.ReadLanralinValueActivity_CreateLanralinFeatureActivity_DeviceDoesNotContainLanralinFeature)},
            {ErrorCode.LanralinDimLevelReadingFailed, new Tuple<bool, string>(true, MultiOneExpressStrings.ReadLanralinValueActivity_ReadingLANRALINFailed)},
            {ErrorCode.FailedFeatureInvalidValue, new Tuple<bool, string>(true, MultiOneExpressStrings.CreateFeatureActivity_InvalidValue)},
            {ErrorCode.SpecificErrorNoInterfacesConnected, new Tuple<bool, string>(false, MultiOneExpressStrings.NoSupportedInterfaceConnected)},
            {ErrorCode.FailedFeatureIsReadOnly, new Tuple<bool, string>(true, MultiOneExpressStrings.HandleOwpSimplifiedActivity_FeatureIsWriteProtected)},
            {ErrorCode.FailedMultipleInterfacesConnected, new Tuple<bool, string>(false, MultiOneExpressStrings.MultipleSupportedInterfacesConnected)},
            {ErrorCode.FailedPolicyError, new Tuple<bool, string>(false, MultiOneExpressStrings.PrepareBasicSystemActivity_PolicyError)},
            {ErrorCode.FailedDatabaseError, new Tuple<bool, string>(false, MultiOneExpressStrings.PrepareBasicSystemActivity_DatabaseError)},
            {ErrorCode.FailedReadingUnknownProduct, new Tuple<bool, string>(true, MultiOneExpressStrings.FailedToReadTheProduct_UseMOEngineering)},
            {ErrorCode.FailedToReadValue, new Tuple<bool, string>(true, MultiOneExpressStrings.ReadLanralinValueActivity_ReadingLANRALINFailed)},
            {ErrorCode.ErrorDaliDeviceContainsControlsInterfaceSelection, new Tuple<bool, string>(true, MultiOneExpressStrings.CreateMinDimLevel1To10VFeatureActivity_DeviceContainsControlsInterfaceSelection)}
        };

        /// <summary>
        /// Hands out the same dictionary instance, not a copy, so changes made through it alter
        /// every later lookup.
        /// </summary>
        internal static Dictionary<ErrorCode, Tuple<bool, string>> ErrorTextDictionary => _errorTextDictionary;

        /// <summary>
        /// Trace: for "abc" TryParse fails and "abc" is returned. For a number that parses and
        /// names a listed ErrorCode with a true flag, the text is formatted with that same number
        /// string as its first argument.
        /// </summary>
        internal static string GetErrorTextForErrorCode(string errorCode)
        {
            if (int.TryParse(errorCode, out int errorCodeInt))
            {
                // Filters out integers that parse but match no named ErrorCode member before the
                // cast is used as a key.
                if (Enum.IsDefined(typeof(ErrorCode), errorCodeInt))
                {

                    if (_errorTextDictionary.ContainsKey((ErrorCode)errorCodeInt))
                    {
                        // Unflagged texts are returned as is, so any braces in them are never read
                        // as placeholders.
                        if (!_errorTextDictionary[(ErrorCode)errorCodeInt].Item1)
                        {
                            return _errorTextDictionary[(ErrorCode)errorCodeInt].Item2;
                        }

                        // Only one argument is passed, so a flagged text may use {0} and nothing
                        // higher; a higher index makes string.Format throw FormatException.
                        return string.Format(_errorTextDictionary[(ErrorCode)errorCodeInt].Item2, errorCode);
                    }

                }
            }
            return errorCode;
        }

        /// <summary>
        /// Used when the error arrives with its own parameters; unlike the other overload, it
        /// formats every listed text, flagged or not.
        /// </summary>
        internal static string GetErrorTextForErrorCode(string errorCode, object[] errorParams)
        {
            if (int.TryParse(errorCode, out int errorCodeInt))
            {
                if (Enum.IsDefined(typeof(ErrorCode), errorCodeInt))
                {
                    if (_errorTextDictionary.ContainsKey((ErrorCode)errorCodeInt))
                    {
                        // A null or empty parameter array is replaced by the code string, so {0}
                        // still resolves. A code such as "7" passed with no parameters therefore
                        // formats as the other overload would for a true flag.
                        var paramsToUse = errorParams != null && errorParams.Any() ? errorParams : new object[]{ errorCode };

                        return string.Format(_errorTextDictionary[(ErrorCode)errorCodeInt].Item2, paramsToUse);
                    }
                }
            }

            // Reached only when one of the three checks failed; the other overload repeats the
            // same checks, fails again and returns errorCode unchanged.
            return GetErrorTextForErrorCode(errorCode);
        }
    }
}
