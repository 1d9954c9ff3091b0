using System;
using System.Collections.Generic;
using ActivitiesInterface;
using FeaturesHandler.FileHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="LoadProjectFileActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface ILoadProjectFileActivityContent : IActivityContent
    {
        /// <summary>
        /// How the devices are configured.
        /// </summary>
        ConfigurationType ConfigurationType { get; }

        /// <summary>
        /// The encrypted content of a project file, when it is given instead of a file.
        /// </summary>
        string EncryptedProjectFile { get; }

        /// <summary>
        /// The path of the file.
        /// </summary>
        string FileLocation { get; }

        /// <summary>
        /// The project file loaded.
        /// </summary>
        ProjectFile ProjectFile { set; }

        /// <summary>
        /// True when the file is already loaded and is not read again.
        /// </summary>
        bool SkipReloadingFile { get; }

        /// <summary>
        /// The exit code of the last failure.
        /// </summary>
        ExitCode LastExitCode { set; }

        /// <summary>
        /// The step and the message for the user: Item1 is the step, Item2 the message.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { set; }

        /// <summary>
        /// Sets the step the activity is at.
        /// </summary>
        void SetCurrentStep(string step);
    }
}
