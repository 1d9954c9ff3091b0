using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="ReadLanralinValueActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IReadLanralinValueActivityContent : IActivityContent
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
        /// True when the Lanralin value is to be read.
        /// </summary>
        bool ShouldReadLanralinValue { get; }

        /// <summary>
        /// The Lanralin value read.
        /// </summary>
        int ReadLanralinValue { set; }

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
