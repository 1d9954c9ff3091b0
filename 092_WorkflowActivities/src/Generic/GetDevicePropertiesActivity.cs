using System;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using DeviceLayerInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Generic
{
    /// <summary>
    /// Reads the properties of the identified device (identifier, firmware revision, 12NC) into
    /// its node, for the steps that log, label or record it. Without an identified device, or
    /// when the device gives no identifier, the product cannot be read.
    /// </summary>
    public class GetDevicePropertiesActivity : Activity
    {
        private readonly WorkflowStorage _storage;
        private NodePropertiesProxy _proxy;
        private IDevice _device;

        public GetDevicePropertiesActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(GetDevicePropertiesActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(GetDevicePropertiesActivityStep), GetDevicePropertiesActivityStep.ReadProperties));
        }

        protected override void RunActivity()
        {
            _device = _storage.ReadDevice;
            if (_device == null)
            {
                FinishAsUnsuccessful(ExitCode.NoDeviceFound);
                return;
            }

            _proxy = new NodePropertiesProxy(_storage.CommunicationManager);
            // The handler is attached before the read, as a handler may report while reading.
            _proxy.NodePropertiesChanged += OnNodePropertiesChanged;
            _proxy.ReadNodeProperties(_device.Node);
        }

        private void OnNodePropertiesChanged(object sender, EventArgs e)
        {
            _proxy.NodePropertiesChanged -= OnNodePropertiesChanged;

            var nodeInfo = _device.Node.NodeInfo;
            if (nodeInfo == null || string.IsNullOrEmpty(nodeInfo.DeviceIdentifier))
            {
                FinishAsUnsuccessful(ExitCode.ReadFailed);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void FinishAsUnsuccessful(ExitCode exitCode)
        {
            _storage.LastExitCode = exitCode;
            _storage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(GetDevicePropertiesActivityStep), GetDevicePropertiesActivityStep.Error),
                ((int)ErrorCode.FailedReadingUnknownProduct).ToString());
            FinishAsUnsuccessful();
        }
    }
}
