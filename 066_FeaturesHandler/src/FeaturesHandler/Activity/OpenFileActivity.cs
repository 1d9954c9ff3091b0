/*
 * Loads a feature configuration file into the shared activity content and checks it, with each
 * path ending in one InvokeDone call. ResetActivity picks the starting step. RunActivity waits for
 * the user and then, for a batch configuration, checks the path, reads the file, copies its
 * write-protection password, drops the energy meter feature and rejects duplicate or unsupported
 * features. Every failure goes through ExitWithErrorInLogAndGui, which records an exit code and a
 * step-plus-message pair, waits for acknowledgement and then reports terminated, cancel or
 * failure. A production configuration succeeds without reading any file, and any other non-batch
 * configuration fails as a wrong file.
 */
using System;
using System.Linq;
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler.FileHandler;
using Languages;
using Utility;
using Resources = Languages.Resources;

namespace FeaturesHandler.Activity
{
    public class OpenFileActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Holds the flags, user action, path and loaded data that ResetActivity, RunActivity and
        /// the error exit all read and write.
        /// </summary>
        private readonly IOpenFileActivityContent _activityContent;

        public OpenFileActivity(IOpenFileActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return Strings.ResourceText17; }
        }

        protected override void ResetActivity()
        {
            // On the first run, or after a batch was canceled, the user must browse for a file.
            // The flag is cleared here, so the next reset starts straight at reading the file.
            if (_activityContent.FirstTimeOrBatchCanceled)
            {
                _activityContent.FirstTimeOrBatchCanceled = false;
                _activityContent.SetCurrentStep(Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.WaitForUserToBrowseForFeatureFile));
                return;
            }
            _activityContent.SetCurrentStep(
                Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.ReadAndInitializeFeatureFile));
        }

        protected override void RunActivity()
        {
            // When the file need not be reloaded, the run succeeds at once, with no wait and no
            // checks.
            if (_activityContent.SkipReloadingFile)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // The wait comes before the Terminating and cancel checks, so those checks see the
            // state the interaction left behind.
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }
            if (_activityContent.UserAction == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }
            _activityContent.SetCurrentStep(
                Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.ReadAndInitializeFeatureFile));

            InvokeLoggableEvent(Strings.ResourceText18, LoggableEventArgs.Levels.Info);
            
            // Only a batch configuration reads a file. Production succeeds with the data left as
            // it is, and any other value fails with Custom_2 and the wrong-file message, the same
            // code as a file that cannot be read.
            if (_activityContent.ConfigurationType != ConfigurationType.Batch)
            {
                if (_activityContent.ConfigurationType != ConfigurationType.Production)
                {
                    InvokeLoggableEvent(
                        Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_WrongFileOrCorrupt,
                        LoggableEventArgs.Levels.Error);
                    ExitWithErrorInLogAndGui(Languages.Languages.PrefixWithErrorNumber(Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_WrongFileOrCorrupt), ExitCode.Custom_2);
                    return;
                }
                InvokeDone(new SuccessPurpose());
                return;
            }

            // The path checks run in order: a null or empty path gives Custom_3, and a path with
            // no file behind it gives Custom_1. The path is logged between the two checks, so an
            // empty path is never logged.
            if (string.IsNullOrEmpty(_activityContent.FileLocation))
            {
                InvokeLoggableEvent(Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileIsNullOrEmpty, LoggableEventArgs.Levels.Error);
                ExitWithErrorInLogAndGui(Languages.Languages.PrefixWithErrorNumber(Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileIsNullOrEmpty), ExitCode.Custom_3);
                return;
            }
            
            InvokeLoggableEvent(string.Format(Strings.OpenOrSaveFeatureFilePath, _activityContent.FileLocation), LoggableEventArgs.Levels.Info);

            if (!System.IO.File.Exists(_activityContent.FileLocation))
            {
                InvokeLoggableEvent(Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileDoesNotExist, LoggableEventArgs.Levels.Error);
                ExitWithErrorInLogAndGui(Languages.Languages.PrefixWithErrorNumber(Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileDoesNotExist), ExitCode.Custom_1);
                return;
            }

            // Only IOException is caught and mapped to Custom_2; other exceptions from
            // OpenFeatureFile leave this method.
            try
            {
                _activityContent.FeatureConfigFileData = FeatureFileHandler.OpenFeatureFile(_activityContent.FileLocation);

                // The new OemWriteProtection gets only the password copied. When the file has
                // none, the content's existing OemWriteProtection is not touched.
                if (_activityContent.FeatureConfigFileData.OemWriteProtection != null)
                {
                    _activityContent.OemWriteProtection = new OemWriteProtection();
                    _activityContent.OemWriteProtection.Password =
                        _activityContent.FeatureConfigFileData.OemWriteProtection.Password;
                }
            }
            catch (System.IO.IOException)
            {
                InvokeLoggableEvent(
                    Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_WrongFileOrCorrupt,
                    LoggableEventArgs.Levels.Error);
                ExitWithErrorInLogAndGui(
                    Languages.Languages.PrefixWithErrorNumber(
                        Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_WrongFileOrCorrupt),
                    ExitCode.Custom_2);
                return;
            }
            
            //Removes metering feature from featurefile if it exists
            if (_activityContent.FeatureConfigFileData.Features.Any(x => x.FeatureId == FeatureSet.EnergyMeter.FeatureId))
            {
                // Find and Remove take only the first energy meter entry, so if the file has two
                // copies, one stays for the duplicate check below.
                var meteringfeaturetoremove =
                    _activityContent.FeatureConfigFileData.Features.Find(
                        x => x.FeatureId == Utility.FeatureSet.EnergyMeter.FeatureId);
                _activityContent.FeatureConfigFileData.Features.Remove(meteringfeaturetoremove);
            }

            // Duplicates are checked after the energy meter removal, so a single energy meter
            // entry never counts. A match exits with Custom_4.
            if (FeatureFileHandler.ContainsDuplicateFeatures(_activityContent.FeatureConfigFileData))
            {
                InvokeLoggableEvent(
                    Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_DuplicateFeatures,
                    LoggableEventArgs.Levels.Error);
                ExitWithErrorInLogAndGui(
                    Languages.Languages.PrefixWithErrorNumber(
                        Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_DuplicateFeatures),
                    ExitCode.Custom_4);
                return;
            }
            
            // The return inside the loop means only the first feature whose id is in
            // UnsupportedFeatures is reported, with Custom_5 and its id formatted into both the
            // log and the GUI message.
            foreach (FeatureData featureData in _activityContent.FeatureConfigFileData.Features.Where(featureData => _activityContent.UnsupportedFeatures.Any(x => featureData.FeatureId == x)))
            {
                InvokeLoggableEvent(
                    string.Format(
                        Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureNotSupported,
                        featureData.FeatureId), LoggableEventArgs.Levels.Error);
                ExitWithErrorInLogAndGui(
                    string.Format(
                        Languages.Languages.PrefixWithErrorNumber(
                            Resources.ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureNotSupported),
                        featureData.FeatureId),
                    ExitCode.Custom_5);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// The exit code and the AwaitUserToAcknowledgeError step with its message are stored
        /// before the wait, so they are in place while the user acknowledges. Afterwards
        /// termination wins over cancel, and anything else is a failure. Callers return right after
        /// this call.
        /// </summary>
        private void ExitWithErrorInLogAndGui(string logMessage, ExitCode exitCode)
        {
            _activityContent.LastExitCode = exitCode;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.AwaitUserToAcknowledgeError), logMessage);
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }
            if (_activityContent.UserAction == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }
            InvokeDone(new FailurePurpose());
        }
    }
}
