using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="VerifyFeatureDataActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface IVerifyFeatureDataActivityContent : IActivityContent
    {
        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; }

        /// <summary>
        /// The features written to the device.
        /// </summary>
        List<IFeatureInfo> FeaturesWrittenToDevice { get; }

        /// <summary>
        /// True when written features are verified.
        /// </summary>
        bool WriteAndVerify { get; }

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
