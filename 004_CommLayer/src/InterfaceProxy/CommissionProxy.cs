/*
 * Relays commissioning requests to the commissioning handler of the manager's current
 * communication type, and re-raises that handler's events with this proxy as sender. The handler
 * is looked up once, at construction. If it does not implement ICommissioning, every method
 * returns false, except InitAndIdentifyDevices, which raises DeviceInitDone at once. Each
 * Commission method attaches the status and done handlers before passing the work to
 * DO.ThreadedExecution. The done handler detaches both before forwarding the result, so callers
 * subscribe to this proxy's events and treat CommissioningDone as the end of a run.
 */
using CommLayerInterface;
using DO = Utility.Threading;
using NetworkLayout;
using System;
using System.Collections.Generic;

namespace CommLayer.InterfaceProxy
{
    public class CommissionProxy
    {

        #region Members

        /// <summary>
        /// Null when the current handler does not implement ICommissioning; every method checks
        /// this before using it.
        /// </summary>
        readonly ICommissioning _commissioning;

        #endregion

        #region Constructor

        public CommissionProxy(ICommunicationManager commManager)
        {
            ICommHandler commHandler = commManager.GetCommunicationHandler(commManager.CurrentCommType);
            // The as-cast yields null instead of throwing for a handler without commissioning
            // support, which is how the methods below detect the unsupported case.
            _commissioning = commHandler as ICommissioning;
        }

        #endregion

        #region Events

        public event EventHandler<CommissioningResultEventArgs> CommissioningDone;

        public event EventHandler<DiscoverStatusEventArgs> CommissioningStatusEvent;

        public event EventHandler DeviceInitDone;

        #endregion

        #region Method

        public bool CommissionSingleDevice()
        {
            if (_commissioning != null)
            {
                // Both handlers are attached before the background run starts, so early progress
                // events are relayed and a run that ends at once still reports Done.
                _commissioning.CommissioningStatusEvent += _commissioning_CommissioningStatusEvent;
                _commissioning.CommissioningDone += _commissioning_CommissioningDone;
                DO.ThreadedExecution(() =>
                {
                    _commissioning.CommissionSingleDevice();
                }, "CommissionSelectedDevice");
                // True only means the run was handed off; its outcome arrives later through
                // CommissioningDone.
                return true;
            }

            return false;
        }

        public bool CommissionAllDevices()
        {
            if (_commissioning != null)
            {
                _commissioning.CommissioningStatusEvent += _commissioning_CommissioningStatusEvent;
                _commissioning.CommissioningDone += _commissioning_CommissioningDone;
                DO.ThreadedExecution(() =>
                {
                    _commissioning.CommissionAllDevices();
                }, "CommissionAllDevices");
                return true;
            }

            return false;
        }

        public bool CommissionUncommissionedDevices()
        {
            if (_commissioning != null)
            {
                _commissioning.CommissioningStatusEvent += _commissioning_CommissioningStatusEvent;
                _commissioning.CommissioningDone += _commissioning_CommissioningDone;
                DO.ThreadedExecution(() =>
                {
                    _commissioning.CommissionUncommissionedDevices();
                }, "CommissionUncommissionedDevices");
                return true;
            }

            return false;
        }

        public bool CommissionUncommissionedDevicesAndDevicesOnShortAddress(List<byte> shortAddresses)
        {
            if (_commissioning != null)
            {
                _commissioning.CommissioningStatusEvent += _commissioning_CommissioningStatusEvent;
                _commissioning.CommissioningDone += _commissioning_CommissioningDone;
                DO.ThreadedExecution(() =>
                {
                    // The list is passed on as given; this proxy does not check it for null or
                    // duplicate addresses.
                    _commissioning.CommissionUncommissionedDevicesAndDevicesOnShortAddress(shortAddresses);
                }, "CommissionUncommissionedDevices");
                return true;
            }

            return false;
        }


        public void InitAndIdentifyDevices(Dictionary<byte, bool> devices, NetworkNode node)
        {
            if (_commissioning != null)
            {
                // Only the init handler is attached here, so status and done events are not
                // relayed for this operation.
                _commissioning.DeviceInitDone += _commissioning_DeviceInitDone;

                DO.ThreadedExecution(() =>
                {
                    _commissioning.InitAndIdentifyDevices(devices, node);
                }, "InitAndIdentifyDevices");
            }
            else
            {
                // Without commissioning support the caller still receives DeviceInitDone, so code
                // waiting on it is not left waiting.
                DeviceInitDone?.Invoke(this, new EventArgs());
            }
        }

        public bool AbortCommissioning()
        {
            if (_commissioning != null)
            {
                // Called directly rather than through DO.ThreadedExecution. It returns true
                // whenever a handler exists, whether or not AbortCommissioningSupported reports
                // true.
                _commissioning.AbortCommissioning();
                return true;
            }
            return false;
        }

        public bool AbortCommissioningSupported()
        {
            if (_commissioning != null)
            { return _commissioning.AbortCommissioningSupported(); }
            else { return false; }
        }

        public bool AbortDeviceIdentificationSupported()
        {
            // Fixed at false, whatever the handler supports.
            return false;
        }

        private void _commissioning_CommissioningDone(object sender, CommissioningResultEventArgs e)
        {
            // Detaching both handlers ends the relay for this run, so the next Commission call can
            // attach them afresh.
            _commissioning.CommissioningDone -= _commissioning_CommissioningDone;
            _commissioning.CommissioningStatusEvent -= _commissioning_CommissioningStatusEvent;
            CommissioningDone?.Invoke(this, e);
        }

        private void _commissioning_CommissioningStatusEvent(object sender, DiscoverStatusEventArgs e)
        {
            CommissioningStatusEvent?.Invoke(this, e);
        }

        private void _commissioning_DeviceInitDone(object sender, EventArgs e)
        {
            _commissioning.DeviceInitDone -= _commissioning_DeviceInitDone;
            // A fresh EventArgs is raised rather than forwarding e.
            DeviceInitDone?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
