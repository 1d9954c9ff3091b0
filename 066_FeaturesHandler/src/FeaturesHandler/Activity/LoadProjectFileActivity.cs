/*
 * Loads a project into the activity content and then signals success, failure, cancel or
 * termination. Unless SkipReloadingFile is set, Offline configuration succeeds at once. Otherwise
 * the project comes from the EncryptedProjectFile string or the file at FileLocation. Encrypted
 * text, or a file with the .mprj extension, goes through ConversionDllWrapper and is deserialized
 * as XML; other files are opened by FeatureFileHandler. A missing file or any exception while
 * loading ends in LogMessageAndSetResult, which records an exit code and message, may wait for the
 * user, and picks the final outcome.
 */
using System;
using ActivitiesInterface;
using FeaturesHandler.FileHandler;
using System.IO;

namespace FeaturesHandler.Activity
{
    public class LoadProjectFileActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// A file with this extension is converted before deserializing even when no encrypted
        /// string is supplied.
        /// </summary>
        const string ENCRYPTED_EXTENSION = ".mprj";

        readonly ILoadProjectFileActivityContent _activityContent;

        public LoadProjectFileActivity(ILoadProjectFileActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.ResourceText09;


        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(System.Enum.GetName(typeof(LoadProjectFileActivityStep),
                LoadProjectFileActivityStep.FileExists));
        }

        protected override void RunActivity()
        {
            // Set and read only inside the reload branch; when reloading is skipped it stays
            // false.
            bool encrypted = false;

            // Each run starts on the FileExists step, the same step a reset sets.
            _activityContent.SetCurrentStep(System.Enum.GetName(typeof(LoadProjectFileActivityStep),
                LoadProjectFileActivityStep.FileExists));

            // Check if the project is newly created by the user
            if (!_activityContent.SkipReloadingFile)
            {
                // Check if the project is encrypted depending on the input
                encrypted = !string.IsNullOrEmpty(_activityContent.EncryptedProjectFile);

                // Checked after `encrypted` is computed but before any disk access, so offline
                // mode succeeds with no file at all.
                if (_activityContent.ConfigurationType == ConfigurationType.Offline)
                {
                    // Skip opening the file since we're in offline configuration mode and have no project file
                    base.InvokeDone(new SuccessPurpose());
                    return;
                }

                // A missing file counts as an error only when no encrypted string is present,
                // because an encrypted string alone is enough to load.
                if (!File.Exists(_activityContent.FileLocation) && !encrypted)
                {
                    // The log entry always uses the en-US text, while the message passed below is
                    // the resource with no fixed culture, prefixed with an error number.
                    base.InvokeLoggableEvent(
                        Languages.Resources.ComponentStrings.ResourceManager.GetString("ErrorReadingProjectFile",
                            System.Globalization.CultureInfo.CreateSpecificCulture("en-US")),
                        LoggableEventArgs.Levels.Error);
                    LogMessageAndSetResult(
                        Languages.Languages.PrefixWithErrorNumber(
                            Languages.Resources.ComponentStrings.FeaturesHandler_Activity_LoadProjectFileActivity_ProjectFileNotExist),
                        ExitCode.NoProjectFile);
                    return;
                }

                try
                {
                    ProjectFile loadedProjectFile;
                    // if encrypted -> convert the encrypted content
                    if (Path.GetExtension(_activityContent.FileLocation) == ENCRYPTED_EXTENSION || encrypted)
                    {
                        // When an encrypted string is present it is used, and the file content is
                        // not read.
                        string decryptedString = encrypted
                            ? ConversionWrapper.ConversionDllWrapper.Convert(_activityContent.EncryptedProjectFile, false)
                            : ConversionWrapper.ConversionDllWrapper.Convert(File.ReadAllText(_activityContent.FileLocation), false);

                        loadedProjectFile = FeatureFileHandler.DeserializeProjectFileXmlBlob(decryptedString);
                    }
                    else // Not an encrypted project
                    {
                        loadedProjectFile = FeatureFileHandler.OpenProjectFile(_activityContent.FileLocation);
                    }

                    // If loaded successfully set the loaded file to the content
                    BuildAndSetProjectFile(loadedProjectFile);
                    
                }
                catch (Exception)
                {
                    // Any exception from reading, converting or deserializing ends up here and
                    // maps to ProjectFileReadError, so the two cases are not told apart.
                    base.InvokeLoggableEvent(
                        Languages.Resources.ComponentStrings.ResourceManager.GetString("ErrorReadingProjectFile",
                            System.Globalization.CultureInfo.CreateSpecificCulture("en-US")),
                        LoggableEventArgs.Levels.Error);
                    LogMessageAndSetResult(
                        Languages.Languages.PrefixWithErrorNumber(
                            Languages.Resources.ComponentStrings.FeaturesHandler_Activity_LoadProjectFileActivity_WrongFileOrCorrupt),
                        ExitCode.ProjectFileReadError);
                    return;
                }
            }
            // Also reached when SkipReloadingFile is true, which leaves the content's ProjectFile
            // unchanged.
            base.InvokeDone(new SuccessPurpose());
        }

        void BuildAndSetProjectFile(ProjectFile projectFile)
        {
            // Saving config data to the activity content
            _activityContent.ProjectFile = projectFile;
        }

        /// <summary>
        /// Exit code and message are set before any wait, so they are in place while the user
        /// interacts. Terminating is checked only after the wait. UserAction is read only when not
        /// terminating: Abort gives a cancel, and any other action gives a failure.
        /// </summary>
        void LogMessageAndSetResult(string logMessage, ExitCode exitCode)
        {
            _activityContent.LastExitCode = exitCode;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(LoadProjectFileActivityStep),
                    LoadProjectFileActivityStep.LogInitialized), logMessage);
            if (base.WaitForUserInput)
            {
                base.WaitForUserToCompleteInteraction();
            }
            if (base.Terminating)
            {
                base.InvokeDone(new TerminatedPurpose());
            }
            else
            {
                if (_activityContent.UserAction == UserAction.Abort)
                {
                    base.InvokeDone(new CancelPurpose());
                }
                else
                {
                    base.InvokeDone(new FailurePurpose());
                }
            }

        }
    }
}
