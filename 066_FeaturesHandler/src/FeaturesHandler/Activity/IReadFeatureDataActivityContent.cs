using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="ReadFeatureDataActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IReadFeatureDataActivityContent : IActivityContent
    {
        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; }

        /// <summary>
        /// The data of the feature file.
        /// </summary>
        SaveData FeatureConfigFileData { get; }

        /// <summary>
        /// Sets up the view models and data handlers of the features.
        /// </summary>
        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; }

        /// <summary>
        /// The device the features are read from.
        /// </summary>
        IDevice ReadDevice { get; }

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
