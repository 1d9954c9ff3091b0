using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using DevLayer;
using DevLayer.Activity;

namespace Tests.DevLayer
{
    /// <summary>
    /// The content the workflow hands every device-layer activity, with the user's answer given
    /// by the test.
    /// </summary>
    public class Content : IIdentifyDeviceActivityContent, IIdenticalDeviceComparisonActivityContent, ICheckIfDevicePresentActivityContent,
        IInitializeFinalizeCommunicationActivityContent, IAccessLevelActivityContent, ILogDevicePropertiesActivityContent,
        IResetShortAddressActivityContent, IWaitForDeviceActivityBaseContent
    {
        public UserAction UserAction { get; set; }
        public event EventHandler StorageChangedEvent;
        public bool EarlierActivityFailed { get; set; }
        public ICommunicationManager CommunicationManager { get; set; } = global::CommLayer.CommunicationManager.Instance;
        public IDeviceLayer DevLayer { get; set; } = DeviceLayer.GetInstance;
        public CommType CommunicationType { get; set; }
        public byte? CommunicationAddress { get; set; }
        public bool CommissionAll { get; set; }
        public bool MultipleDeviceConfiguring { get; set; }
        public bool WriteAndVerify { get; set; }
        public bool IdentifyOnly { get; set; }
        public Dictionary<string, string> UnsupportedDevices { get; } = new Dictionary<string, string>();
        public SupportedDevicesCollection SupportedDevicesCollection { get; set; }
        public IDevice ReadDevice { get; set; }
        public IDevice WriteDevice { get; set; }
        public ExitCode LastExitCode { get; set; }
        public Tuple<string, string> StepAndGuiMessage { get; set; }
        public Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }
        public List<string> UniqueDeviceIds { get; } = new List<string>();
        public uint BatchProgress { get; set; }
        public List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }
        public string Step { get; private set; }

        public void SetCurrentStep(string step) => Step = step;

        /// <summary>
        /// The user answers a question of the activity.
        /// </summary>
        public void Answer(UserAction action)
        {
            UserAction = action;
            StorageChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
