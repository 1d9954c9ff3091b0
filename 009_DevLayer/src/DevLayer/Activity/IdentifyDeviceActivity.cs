/*
 * Identifies the target devices on one communication network and decides whether the activity ends
 * in success, retry, cancel, failure or termination. RunActivity checks its dependencies and takes
 * the network's root node, then a device finder discovers devices asynchronously. The finder's
 * completion event triggers loading of device data, and the load event triggers validation of the
 * device list. Every handler detaches itself before continuing, so each run attaches fresh
 * handlers. Rejections go through InvokeCancel, which records an exit code and a step/message pair
 * on the shared activity content and then ends the activity.
 */
using ActivitiesInterface;
using CommLayer;
using CommLayer.InterfaceProxy;
using DeviceLayerInterface;
using DevLayer.Properties;
using NetworkLayout;
using System;
using System.Linq;
using Utility;
using Utility.EventArgs;

namespace DevLayer.Activity {
    public class IdentifyDeviceActivity : ActivitiesInterface.Activity {
        private readonly IIdentifyDeviceActivityContent _activityContent;
        private readonly ApplicationProfile _applicationType;

        /// <summary>
        /// Kept in a field only so the completion handler can detach from the same finder instance
        /// that raised the event.
        /// </summary>
        private DeviceFinder _findDevicesStrategy;
        private AddressingProxy _addressingProxy;

        /// <summary>
        /// Set in RunActivity and reused for discovery, device loading, address reset and the write
        /// device's address.
        /// </summary>
        private NetworkNode _rootNode;

        public IdentifyDeviceActivity(IIdentifyDeviceActivityContent activityContent, bool waitForUserInput, bool ignoreWarnings,
            ApplicationProfile applicationType) : base(activityContent, waitForUserInput, ignoreWarnings) {
            _activityContent = activityContent;
            _applicationType = applicationType;
        }

        public override string Name { get { return Resources.ActivityNameIdentifyDevice; } }

        /// <summary>
        /// Steps are stored on the content as enum names, not as enum values.
        /// </summary>
        protected override void ResetActivity() {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdentifyDeviceActivityStep), IdentifyDeviceActivityStep.Start));
        }

        /// <summary>
        /// Each missing dependency is logged before the exception is thrown, so the log shows which
        /// one was null.
        /// </summary>
        protected override void RunActivity() {
            var comMng = _activityContent.CommunicationManager;
            if (comMng == null) {
                InvokeLoggableEvent(Resources.LogMsgCommunicationManagerIsNull, LoggableEventArgs.Levels.Error);
                throw new NullReferenceException();
            }

            var deviceLayer = _activityContent.DevLayer;
            if (deviceLayer == null) {
                InvokeLoggableEvent(Resources.LogMsgDeviceLayerIsNull, LoggableEventArgs.Levels.Error);
                throw new NullReferenceException();
            }

            _rootNode = _activityContent.CommunicationManager.GetNetworkLayout(_activityContent.CommunicationType).Root;
            if (_rootNode == null) {
                InvokeLoggableEvent(string.Format(Resources.LogMsgRootNodeIsNull, _activityContent.CommunicationType), LoggableEventArgs.Levels.Error);
                throw new NullReferenceException();
            }

            RunFindDevicesStrategy();
        }

        private void RunFindDevicesStrategy() {
            // Clearing first keeps devices from an earlier pass out of the list; this method also
            // runs again after an address reset.
            _activityContent.DevLayer.ClearDevices();

            _findDevicesStrategy = DeviceFinderFactory.Create(_activityContent, _rootNode, _activityContent.CommunicationAddress);
            _findDevicesStrategy.LogRaised += OnLogMessageNeededReceived;
            _findDevicesStrategy.DevicesFound += OnFindDevicesStrategyFinished;

            _findDevicesStrategy.Run();
        }

        private void OnLogMessageNeededReceived(object sender, LoggableEventArgs e) {
            InvokeLoggableEvent(e.Message, e.Level);
        }

        /// <summary>
        /// Unsubscribing first means a repeated discovery pass does not stack handlers on an old
        /// finder.
        /// </summary>
        private void OnFindDevicesStrategyFinished(object sender, ResultEventArgs e) {
            _findDevicesStrategy.LogRaised -= OnLogMessageNeededReceived;
            _findDevicesStrategy.DevicesFound -= OnFindDevicesStrategyFinished;

            if (!e.Result) {
                InvokeLoggableEvent(Resources.LogMsgCommError, LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.CheckCommunication, ExitCode.CommunicationError, "Target.CommunicationError");
                return;
            }

            // The handler is attached before LoadDevices, so it is in place even if the load
            // raises DevicesLoaded before returning.
            _activityContent.DevLayer.DevicesLoaded += OnDevicesLoaded;

            try {
                _activityContent.DevLayer.LoadDevices(_rootNode, _applicationType);
            } catch (DatabaseHandler.DatabaseException) {
                _activityContent.DevLayer.DevicesLoaded -= OnDevicesLoaded;
                InvokeLoggableEvent(Resources.LogMsgCommError, LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.Prepare, ExitCode.CommunicationError, "Target.DatabaseLoadAndConvertError");
            }
        }

        private void OnDevicesLoaded(object sender, EventArgs e) {
            _activityContent.DevLayer.DevicesLoaded -= OnDevicesLoaded;
            CheckTargetDevice();
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that fails cancels the activity:
        /// unsupported name and version, write protection, missing from the supported list, no
        /// device, then too many devices. The loops do nothing on an empty list, so zero devices is
        /// only caught by the count check after them.
        /// </summary>
        private void CheckTargetDevice() {
            var targetDevices = _activityContent.DevLayer.GetPhysicalDevices();
            var nodes = targetDevices.Count;

            InvokeLoggableEvent(string.Format(Resources.LogMsgCheckTargetDevice, nodes), LoggableEventArgs.Levels.Debug);

            foreach (var entry in targetDevices) {
                InvokeLoggableEvent(string.Format(Resources.LogMsgTargetDevice, entry.Node.Address, entry.DisplayName), LoggableEventArgs.Levels.Debug);
            }

            // The foreach with an immediate return acts as "cancel on the first match". The
            // query's && stops before the dictionary indexer when the name is not a key.
            foreach (var td in from td in targetDevices where UnsupportedDeviceIsInList(td) && UnsupportedDeviceVersionIsInList(td) select td) {
                InvokeLoggableEvent(string.Format(Resources.LogMsgTargetDeviceNotSupportedDetected, td.DisplayName, td.Version), LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.FindTargetDevices, ExitCode.TargetNotSupported, "Target.DeviceNotSupportedDetected", new object[] { td.DisplayName, td.Version });
                return;
            }

            foreach (var device in targetDevices.Where(device => device.DeviceProperties.SupportsWriteProtectionError)) {
                InvokeLoggableEvent(Resources.LogMsgWriteProtectionError, LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.FindTargetDevices, ExitCode.TargetIsWriteProtected, "Target.WriteProtectionError");
                return;
            }

            // When no supported-device collection is set, this check is skipped. When it is set,
            // every device needs a match for both its name and its version.
            if (_activityContent.SupportedDevicesCollection != null) {
                foreach (var device in targetDevices) {
                    var supportedDevice = _activityContent.SupportedDevicesCollection.GetSupportedDevice(device.DisplayName, device.Version);
                    if (supportedDevice != null) continue;

                    InvokeLoggableEvent(Resources.LogMsgDeviceVersionNotSupported, LoggableEventArgs.Levels.Error);
                    InvokeCancel(IdentifyDeviceActivityStep.FindTargetDevices, ExitCode.TargetEraseVersionNotSupported, "Target.EraseVersionNotSupported");
                    return;
                }
            }

            if (targetDevices.Count == 0) {
                InvokeLoggableEvent(Resources.LogMsgIdentifyDevicesNoDevices, LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.CheckCommunication, ExitCode.NoDeviceFound, "Target.NoDeviceFound");
                return;
            }

            // For example, with three devices found this cancels unless CommissionAll is set. With
            // CommissionAll set, only the first device is carried forward below.
            if (targetDevices.Count > 1 && !_activityContent.CommissionAll) {
                InvokeLoggableEvent(Resources.LogMsgTooManyDevices, LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.CheckCommunication, ExitCode.TooManyDevicesFound, "Target.TooManyDevicesFound");
                return;
            }

            NetworkNode firstNodeFound = targetDevices.First().Node;

            var readTargetDevice = true;
            // A first node in TemporaryUsed state needs extra handling. CheckTempUsed returns true
            // only when device reading should go ahead now.
            if (firstNodeFound.State == NetworkState.TemporaryUsed) {
                readTargetDevice = CheckTempUsed();
            }

            if (readTargetDevice) {
                ResetInterfaceAddr();
                CheckTargetDeviceIteration();
            }
        }

        private bool UnsupportedDeviceIsInList(IDevice device) {
            return _activityContent.UnsupportedDevices.ContainsKey(device.DisplayName);
        }

        /// <summary>
        /// Only called after UnsupportedDeviceIsInList has returned true, so the key is known to
        /// exist.
        /// </summary>
        private bool UnsupportedDeviceVersionIsInList(IDevice device) {
            return _activityContent.UnsupportedDevices[device.DisplayName] == device.Version;
        }

        /// <summary>
        /// A false result means this method has already ended the activity or started an address
        /// reset that reruns discovery.
        /// </summary>
        private bool CheckTempUsed() {
            var multipleDeviceConfigurationInProgress = _activityContent.MultipleDeviceConfiguring;

            if (!multipleDeviceConfigurationInProgress && !_activityContent.CommissionAll) {
                InvokeLoggableEvent(Resources.LogMsgTooManyDevices, LoggableEventArgs.Levels.Error);
                InvokeCancel(IdentifyDeviceActivityStep.CheckCommunication, ExitCode.TooManyDevicesFound, "Target.TooManyDevicesFound");
                return false;
            }

            InvokeLoggableEvent(Resources.LogMsgWaitForAnswer, LoggableEventArgs.Levels.Debug);
            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdentifyDeviceActivityStep), IdentifyDeviceActivityStep.UsedTemp));

            // Without user input, IgnoreWarnings decides the outcome: unset cancels, set forces
            // Retry, which leads to the address reset below.
            if (WaitForUserInput)
                WaitForUserToCompleteInteraction();
            else {
                if (!IgnoreWarnings) {
                    InvokeLoggableEvent(Resources.LogMsgTooManyDevices, LoggableEventArgs.Levels.Error);
                    InvokeCancel(IdentifyDeviceActivityStep.CheckCommunication, ExitCode.TooManyDevicesFound, "Target.TooManyDevicesFound");
                    return false;
                }

                _activityContent.UserAction = UserAction.Retry;
            }

            if (Terminating) {
                InvokeDone(new TerminatedPurpose());
                return false;
            }

            // Any user action other than Retry means the activity carries on with the devices it
            // already has.
            if (_activityContent.UserAction != UserAction.Retry)
                return true;

            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdentifyDeviceActivityStep), IdentifyDeviceActivityStep.WaitForUserSelection));
            InvokeLoggableEvent(Resources.LogMsgResetAddresses, LoggableEventArgs.Levels.Debug);
            // The reset is asynchronous. Its completion handler restarts discovery from
            // RunFindDevicesStrategy, and the false result stops the current pass.
            ResetAllAddresses();
            return false;
        }

        private void ResetAllAddresses() {
            // A new proxy is created for each reset and kept in a field so the completion handler
            // can detach from it.
            _addressingProxy = new AddressingProxy(_activityContent.CommunicationManager);
            _addressingProxy.AllAddressesReset += OnAllAddressesResetFinished;
            _addressingProxy.ResetAllAddresses(_rootNode);
        }

        private void OnAllAddressesResetFinished(object sender, ResultEventArgs e) {
            _addressingProxy.AllAddressesReset -= OnAllAddressesResetFinished;
            // Discovery restarts whatever result the reset event carries.
            RunFindDevicesStrategy();
        }

        private void CheckTargetDeviceIteration() {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdentifyDeviceActivityStep), IdentifyDeviceActivityStep.CheckTempUsed));

            // Abort only counts when user input is expected. Otherwise the identification is
            // reported as successful.
            if (WaitForUserInput && _activityContent.UserAction == UserAction.Abort) {
                InvokeDone(new CancelPurpose());
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// The exit code and the step/message pair are written before any wait, so they are in
        /// place while the user is asked.
        /// </summary>
        private void InvokeCancel(IdentifyDeviceActivityStep step, ExitCode exitCode, string logMessage, object[] logMessageParams = null) {
            _activityContent.LastExitCode = exitCode;

            // Messages with parameters go to a separate three-part property. Messages without them
            // use the two-part one.
            if (logMessageParams != null)
                _activityContent.StepAndGuiMessageParams = new Tuple<string, string, object[]>(Enum.GetName(typeof(IdentifyDeviceActivityStep), step), logMessage, logMessageParams);
            else
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(IdentifyDeviceActivityStep), step), logMessage);

            if (WaitForUserInput)
                WaitForUserToCompleteInteraction();

            // Termination takes priority. After that, an interactive session ends in Cancel on
            // Abort and in Retry on any other action, and an unattended one ends in Failure.
            if (Terminating) {
                InvokeDone(new TerminatedPurpose());
            } else if (WaitForUserInput) {
                if (_activityContent.UserAction == UserAction.Abort) {
                    InvokeDone(new CancelPurpose());
                } else {
                    InvokeDone(new RetryPurpose());
                }
            } else
                InvokeDone(new FailurePurpose());
        }

        private void ResetInterfaceAddr() {
            IDevice writeDevice;
            // The device list is fetched again here. The first entry is the same device
            // CheckTargetDevice inspected.
            IDevice firstTargetDevice = _activityContent.DevLayer.GetPhysicalDevices().First();

            IDevice actualDevice = firstTargetDevice;

            _activityContent.ReadDevice = actualDevice;

            // When several devices are being configured, the write target is a clone bound to a
            // new node. That node keeps the first device's node info but uses the root node's
            // address and type, while the read target keeps the original device.
            if (_activityContent.MultipleDeviceConfiguring) {
                NetworkLayout.DeviceNode node = new NetworkLayout.DeviceNode(_rootNode.Type)
                {
                    NodeInfo = actualDevice.Node.NodeInfo,
                    Address = _rootNode.Address
                };
                // if there are multiple devices, clone the first one found for source device
                writeDevice = (IDevice)actualDevice.Clone();
                writeDevice.SetDeviceNode(node);
                _activityContent.WriteDevice = writeDevice;
            } else {
                // In the single-device case, reading and writing use the same device object.
                _activityContent.WriteDevice = actualDevice;
            }
        }
    }
}
