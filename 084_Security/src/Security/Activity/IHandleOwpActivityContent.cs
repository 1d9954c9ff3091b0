using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeatureGenerics.DataHandler;
using Utility;
using System;
using System.Collections.Generic;

namespace Security.Activity
{
    /// <summary>
    /// Handle owp activity content
    /// </summary>
    public interface IHandleOwpActivityContent : IActivityContent
    {
        /// <summary>
        /// Sets why the step ended.
        /// </summary>
        ExitCode LastExitCode { set; }

        /// <summary>
        /// Gets or sets the converted feature config file data.
        /// </summary>
        /// <value>The converted feature config file data.</value>
        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        /// <summary>
        /// Gets or sets the oem write protection.
        /// </summary>
        /// <value>The oem write protection.</value>
        OemWriteProtection OemWriteProtection { get; set; }

        /// <summary>
        /// Gets or sets the communication manager.
        /// </summary>
        /// <value>The communication manager.</value>
        ICommunicationManager CommunicationManager { get; set; }

        /// <summary>
        /// Gets or sets the write device.
        /// </summary>
        /// <value>The write device.</value>
        IDevice WriteDevice { get; set; }

        /// <summary>
        /// Gets or sets the step and GUI message.
        /// </summary>
        /// <value>The step and GUI message.</value>
        Tuple<string, string> StepAndGuiMessage { get; set; }

        /// <summary>
        /// Additional data for StepAndGuiMessage field
        /// </summary>
        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        /// <summary>
        /// Gets the feature information.
        /// </summary>
        /// <value>The feature information.</value>
        List<IFeatureInfo> FeatureInfos { get; }

        /// <summary>
        /// Gets or sets the device features.
        /// </summary>
        /// <value>The device features.</value>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        /// <summary>
        /// Sets the current step.
        /// </summary>
        /// <param name="step">The step.</param>
        void SetCurrentStep(string step);
    }
}
