using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What <see cref="SetFeatureWriteFlagsActivity"/> reads from and keeps in the workflow's storage.
    /// </summary>
    public interface ISetFeatureWriteFlagsActivityContent : IActivityContent
    {
        /// <summary>
        /// The communication manager the write flags are set through.
        /// </summary>
        ICommunicationManager CommunicationManager { get; }

        /// <summary>
        /// The features of each device, in the groups that are handled together.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; }

        /// <summary>
        /// The memory banks whose write flags are not to be set.
        /// </summary>
        List<ushort> InvalidDirtyBitsMemoryBanks { get; }

        /// <summary>
        /// The device the features are written to.
        /// </summary>
        IDevice WriteDevice { get; }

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
