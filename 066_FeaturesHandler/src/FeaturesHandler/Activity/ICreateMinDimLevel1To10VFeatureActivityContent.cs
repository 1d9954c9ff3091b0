using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="CreateMinDimLevel1To10VFeatureActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface ICreateMinDimLevel1To10VFeatureActivityContent : IActivityContent
    {
        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; }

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
