using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="InitializeFeaturesToWriteActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IInitializeFeaturesToWriteActivityContent : IActivityContent
    {
        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { set; }

        /// <summary>
        /// Sets up the view models and data handlers of the features.
        /// </summary>
        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; }

        /// <summary>
        /// The Lanralin value to write, if one is to be written.
        /// </summary>
        int? LanralinValueToWrite { get; }

        /// <summary>
        /// The 1-10V minimum dim level to write, if one is to be written.
        /// </summary>
        int? LightLevelToWrite { get; }

        /// <summary>
        /// The device the features are read from.
        /// </summary>
        IDevice ReadDevice { get; }

        /// <summary>
        /// The device the features are written to.
        /// </summary>
        IDevice WriteDevice { get; }

        /// <summary>
        /// The outcome the activity leaves for the user interface.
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
