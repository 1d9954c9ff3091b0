using System;
using System.Collections.Concurrent;
using System.Threading;
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using NetworkLayout;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Waits until a device connected to the bus answers, or the user cancels.
    /// </summary>
    public class WaitForConnectedDeviceActivity : Activity
    {
        /// <summary>
        /// Memory bank 0, offset 0, one byte: the smallest read any connected device answers.
        /// </summary>
        private const ushort MB0_DC = 0;
        private const byte PING_ADDR = 0;
        private const byte PING_NR = 1;

        private readonly WorkflowStorage _storage;
        private bool _canceling;

        public WaitForConnectedDeviceActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
            _storage.StorageChangedEvent += StorageChanged;
        }

        public override string Name => nameof(WaitForConnectedDeviceActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(WaitForDeviceActionActivityStep), WaitForDeviceActionActivityStep.WaitForDevicePresent));
            _canceling = false;
        }

        protected override void RunActivity()
        {
            // A new device starts without the outcomes of the one before.
            _storage.EarlierActivityFailed = false;

            while (!Terminating && !_canceling && !DeviceAnswers())
            {
                Thread.Sleep(20);
            }

            if (_canceling)
                InvokeDone(new CancelPurpose());
            else
                InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Any device on the bus answers the broadcast ping.
        /// </summary>
        private bool DeviceAnswers()
        {
            var node = new NetworkNode(ProtocolType.DALI) { Address = new DaliAddress(DaliAddress.BroadCastAddress.Address) };
            var answered = new BlockingCollection<bool>();
            _storage.CommunicationManager.DataContainerRead(node, MB0_DC, PING_ADDR, PING_NR, message => answered.Add(message.Result == Result.OK), null);
            return answered.Take();
        }

        private void StorageChanged(object sender, EventArgs eventArgs)
        {
            if (_storage.UserAction == UserAction.Cancel)
                _canceling = true;
        }
    }
}
