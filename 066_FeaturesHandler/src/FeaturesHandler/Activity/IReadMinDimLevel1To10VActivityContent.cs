using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="ReadMinDimLevel1To10VActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IReadMinDimLevel1To10VActivityContent : IActivityContent
    {
        /// <summary>
        /// Sets up the view models and data handlers of the features.
        /// </summary>
        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; }

        /// <summary>
        /// The device the features are read from.
        /// </summary>
        IDevice ReadDevice { get; }

        /// <summary>
        /// True when the 1-10V minimum dim level is to be read.
        /// </summary>
        bool ShouldReadMinDimLevel1To10V { get; }

        /// <summary>
        /// The 1-10V minimum dim level read.
        /// </summary>
        int ReadLightLevel { set; }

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
