using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="CreateLanralinFeatureActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface ICreateLanralinFeatureActivityContent : IActivityContent
    {
        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; }

        /// <summary>
        /// The Lanralin value to write, if one is to be written.
        /// </summary>
        int? LanralinValueToWrite { get; }

        /// <summary>
        /// The device the features are read from.
        /// </summary>
        IDevice ReadDevice { get; }

        /// <summary>
        /// The device the features are written to.
        /// </summary>
        IDevice WriteDevice { get; }

        /// <summary>
        /// The step and the message for the user: Item1 is the step, Item2 the message.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { set; }

        /// <summary>
        /// The step, the message for the user and the values the message is filled with.
        /// </summary>
        Tuple<string, string, object[]> StepAndGuiMessageParams { set; }

        /// <summary>
        /// Sets the step the activity is at.
        /// </summary>
        void SetCurrentStep(string step);
    }
}
