/*
 * Writes a set of loggable lines with name, identifier, version, firmware revision, build number
 * and hardware version for every physical device the DevLayer reports. In IdentifyOnly mode it
 * first reads node properties for all devices in a separate pass, then logs them. It always
 * finishes with success, even when there are no devices.
 */
using System;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// Loggable activity to log device properties.
    /// </summary>
    public class LogDevicePropertiesActivity : ActivitiesInterface.Activity
    {
        private readonly ILogDevicePropertiesActivityContent _activityContent;

        /// <summary>
        /// Creates a LogDevicePropertiesActivity object
        /// </summary>
        /// <param name="activityContent">The activity content.</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public LogDevicePropertiesActivity(ILogDevicePropertiesActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message14; }
        }

        /// <summary>
        /// Marks LogProperties as the current step before RunActivity starts.
        /// </summary>
        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(LogDevicePropertiesActivityStep), LogDevicePropertiesActivityStep.LogProperties));
        }

        protected override void RunActivity()
        {
            var devices = _activityContent.DevLayer.GetPhysicalDevices();
            // The read pass covers every device before any logging begins, so logging never
            // interleaves with reads.
            if (_activityContent.IdentifyOnly)
            {
                var nodePropertiesProxy = new NodePropertiesProxy(_activityContent.CommunicationManager);
                foreach (var device in devices)
                {
                    nodePropertiesProxy.ReadNodeProperties(device.Node);
                }
            }
            foreach (var device in devices)
            {
                LogDeviceProperties(device);
            }
            // Success is reported however many devices were logged, including zero or devices
            // skipped for their node info type.
            InvokeDone(new SuccessPurpose());
        }

        private void LogDeviceProperties(IDevice device)
        {
            // Devices whose NodeInfo is not a NodeInfo instance are skipped silently and produce
            // no log lines.
            var widenNode = device.Node.NodeInfo as NodeInfo;
            if (widenNode != null)
            {
                InvokeLoggableEvent(string.Format(Strings.LogNodeName, device.DisplayName));
                InvokeLoggableEvent(string.Format(Strings.LogDeviceIdentifier, device.Node.NodeInfo.GetDisplayableDeviceIdentifier()));
                InvokeLoggableEvent(string.Format(Strings.LogDeviceVersion, device.Version));
                // A null FirmwareRevision is logged as the Message20 text instead of a revision.
                InvokeLoggableEvent(string.Format(Strings.LogFYIDOSRevision, widenNode.FirmwareRevision != null ? widenNode.FirmwareRevision.ToString() : Strings.Message20));
                // A null or empty release level is also logged as Message20.
                InvokeLoggableEvent(string.Format(Strings.LogFYIDOSBuildNumber, string.IsNullOrEmpty(widenNode.FirmwareReleaseLevel) ? Strings.Message20 : widenNode.FirmwareReleaseLevel));
                InvokeLoggableEvent(string.Format(Strings.LogFYIDOSHardwareVersion, widenNode.GetDisplayableHardwareVersion()));
            }
        }
    }
}
