using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The content the IdentifyDeviceActivity reads and fills.
    /// </summary>
    public interface IIdentifyDeviceActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        CommType CommunicationType { get; set; }

        /// <summary>
        /// The address to commission a device at; null lets the interface choose.
        /// </summary>
        byte? CommunicationAddress { get; set; }

        bool CommissionAll { get; }

        bool MultipleDeviceConfiguring { get; }

        /// <summary>
        /// Device names mapped to the version that is not supported.
        /// </summary>
        Dictionary<string, string> UnsupportedDevices { get; }

        /// <summary>
        /// The devices the workflow supports; null when every device is.
        /// </summary>
        SupportedDevicesCollection SupportedDevicesCollection { get; }

        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        ExitCode LastExitCode { get; set; }

        /// <summary>
        /// The step and the GUI message key.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { get; set; }

        /// <summary>
        /// The step, the GUI message key and its parameters.
        /// </summary>
        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
