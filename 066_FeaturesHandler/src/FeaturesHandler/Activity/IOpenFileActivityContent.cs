using System;
using System.Collections.Generic;
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="OpenFileActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IOpenFileActivityContent : IActivityContent
    {
        /// <summary>
        /// How the devices are configured.
        /// </summary>
        ConfigurationType ConfigurationType { get; }

        /// <summary>
        /// The data of the feature file.
        /// </summary>
        SaveData FeatureConfigFileData { get; set; }

        /// <summary>
        /// The path of the file.
        /// </summary>
        string FileLocation { get; }

        /// <summary>
        /// True on the first run and after a cancelled batch, when the user is to browse for the file first.
        /// </summary>
        bool FirstTimeOrBatchCanceled { get; set; }

        /// <summary>
        /// The OEM write protection the file holds.
        /// </summary>
        OemWriteProtection OemWriteProtection { get; set; }

        /// <summary>
        /// True when the file is already loaded and is not read again.
        /// </summary>
        bool SkipReloadingFile { get; }

        /// <summary>
        /// The ids of the features no file may hold.
        /// </summary>
        List<string> UnsupportedFeatures { get; }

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
