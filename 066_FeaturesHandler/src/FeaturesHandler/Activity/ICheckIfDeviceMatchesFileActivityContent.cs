using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="CheckIfDeviceMatchesFileActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface ICheckIfDeviceMatchesFileActivityContent : IActivityContent
    {
        /// <summary>
        /// True when the device has to be the one the file was made for.
        /// </summary>
        bool CheckDeviceModel { get; }

        /// <summary>
        /// The device the features are written to.
        /// </summary>
        IDevice WriteDevice { get; }

        /// <summary>
        /// The data of the feature file.
        /// </summary>
        SaveData FeatureConfigFileData { get; }

        /// <summary>
        /// The exit code of the last failure.
        /// </summary>
        ExitCode LastExitCode { set; }

        /// <summary>
        /// Sets the step the activity is at.
        /// </summary>
        void SetCurrentStep(string step);
    }
}
