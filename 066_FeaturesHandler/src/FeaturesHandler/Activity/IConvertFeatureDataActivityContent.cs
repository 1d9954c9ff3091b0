using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using Utility;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="ConvertFeatureDataActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IConvertFeatureDataActivityContent : IActivityContent
    {
        /// <summary>
        /// The data of the feature file.
        /// </summary>
        SaveData FeatureConfigFileData { get; }

        /// <summary>
        /// The features of the file after its conversion to the current version.
        /// </summary>
        List<IFeatureSettings> ConvertedFeatureConfigFileData { set; }

        /// <summary>
        /// The features of the file that the device does not offer.
        /// </summary>
        List<IFeatureSettings> UnknownFeatures { get; set; }

        /// <summary>
        /// The features to write that the write device does not have.
        /// </summary>
        List<IFeatureInfo> UnmappedFeatures { get; set; }

        /// <summary>
        /// The device layer with the devices the file is converted for.
        /// </summary>
        IDeviceLayer DevLayer { get; }

        /// <summary>
        /// True when the factory link feature may be the only one written.
        /// </summary>
        bool CalmeVioEnabled { get; }

        /// <summary>
        /// The device the features are read from.
        /// </summary>
        IDevice ReadDevice { get; }

        /// <summary>
        /// The device the features are written to.
        /// </summary>
        IDevice WriteDevice { get; }

        /// <summary>
        /// Sets up the view models and data handlers of the features.
        /// </summary>
        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; }

        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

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
