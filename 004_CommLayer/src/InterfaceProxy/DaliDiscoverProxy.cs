/*
 * Forwards DALI discovery operations to the current communication handler, if it implements
 * IDaliDiscover, and re-raises that handler's results on this object's own events with the proxy
 * as sender. Each operation subscribes private handlers to the handler's events and then runs the
 * call through Utility.Threading.ThreadedExecution. The matching completion handler removes those
 * subscriptions and converts the result into the public completion event. If the handler lacks the
 * interface, each operation raises its completion event at once with an empty or failed result
 * instead of starting work.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace CommLayer.InterfaceProxy
{
    public class DaliDiscoverProxy
    {
        #region Public - Exposure of events
        public event EventHandler<DiscoverStatusEventArgs>							DiscoverStatusEvent;
        public event EventHandler<ScanByShortAddressEventArgs>						ScanByShortAddressDone;
        public event EventHandler<ScanByRandomAddressAndCommissionEventArgs>		ScanByRandomAddressAndCommissionDone;
        public event EventHandler<ScanSingleDeviceAndCommissionEventArgs>			ScanSingleDeviceAndCommissionDone;
        public event EventHandler<BooleanResultEventArgs>							CompleteResetDone;
        public event EventHandler													DeviceInitDone;
        #endregion

        #region Private

        /// <summary>
        /// Default for ScanByRandomAddressAndCommission when the caller passes no address.
        /// </summary>
        private const byte BROADCAST_ADDRESS = 255;
        private readonly IDaliDiscover _daliDiscover;
        #endregion
       

        public DaliDiscoverProxy(ICommunicationManager commManager)
        {
            // The handler is looked up once here, so a later change of CurrentCommType does not
            // affect this proxy; if the handler is not an IDaliDiscover, the field stays null and
            // every method checks it.
            var commHandler = commManager.GetCommunicationHandler(commManager.CurrentCommType);
            _daliDiscover = commHandler as IDaliDiscover;
        }

        public void ScanByRandomAddressAndCommission(byte customAddress = BROADCAST_ADDRESS)
        {
            if (_daliDiscover == null) 
            {
                // Without a discover handler, failure is reported on the caller's thread with an
                // empty address map and success false.
                DaliDiscoverStatusEvent(
                    new Dictionary<byte, bool>(), false);
                return;
            }

            // Both subscriptions are made before the work starts, so a completion raised from the
            // worker thread cannot be missed; the completion handler removes both again.
            _daliDiscover.DiscoverStatusEvent += DaliDiscoverStatusEvent;
            _daliDiscover.ScanByRandomAddressAndCommissionDone += DaliDiscoverStatusEvent;

            // The scan runs through ThreadedExecution, and its result reaches callers only through
            // ScanByRandomAddressAndCommissionDone.
            Utility.Threading.ThreadedExecution(delegate { _daliDiscover.ScanByRandomAddressAndCommission(customAddress); }, "DaliDiscoverProxy - Scan by Random Address and Commission");
            
        }

        public void ScanByShortAddress()
        {
            if (_daliDiscover == null)
            {
                // Reports failure with an empty device map through ScanByShortAddressDone.
                DaliDiscoverStatusEvent(new DiscoveredDevices(new Dictionary<byte, NumberOfDevices>(), default(NumberOfDevices)), false);
                return;
            }

            _daliDiscover.DiscoverStatusEvent += DaliDiscoverStatusEvent;
            _daliDiscover.ScanByShortAddressDone += DaliDiscoverStatusEvent;

            Utility.Threading.ThreadedExecution(delegate { _daliDiscover.ScanByShortAddress(); }, "DaliDiscoverProxy - Scan by Short Address");
        }

        public void ScanSingleDeviceAndCommission()
        {
            if (_daliDiscover == null)
            {
                // The cast selects the byte? overload; a bare null would be ambiguous between this
                // overload and the dictionary and DiscoveredDevices overloads.
                DaliDiscoverStatusEvent((byte?)null, false);
                return;
            }

            _daliDiscover.DiscoverStatusEvent += DaliDiscoverStatusEvent;
            _daliDiscover.ScanSingleDeviceAndCommissionDone += DaliDiscoverStatusEvent;

            Utility.Threading.ThreadedExecution(delegate { _daliDiscover.ScanSingleDeviceAndCommission(); }, "DaliDiscoverProxy - Scan single device and commision");
        }

        public void InitAndIdentifyDevices(Dictionary<byte, bool> devices, NetworkNode node)
        {
            if (_daliDiscover == null)
            {
                // The parameterless overload raises DeviceInitDone directly, so callers get the
                // same completion signal whether or not work ran.
                DeviceInitDoneHandler();
                return;
            }

            _daliDiscover.DeviceInitDone += DeviceInitDoneHandler;

            Utility.Threading.ThreadedExecution(delegate { _daliDiscover.InitAndIdentifyDevices(devices, node); }, "DaliDiscoverProxy - Init and Identify Devices");
        }

        /// <summary>
        /// Resets every device on the bus to its reset values and removes their short addresses;
        /// CompleteResetDone reports the result.
        /// </summary>
        public void CompleteReset()
        {
            if (_daliDiscover == null)
            {
                CompleteResetStatusEvent(false);
                return;
            }

            // Only the completion is subscribed here; a complete reset forwards no progress
            // status.
            _daliDiscover.CompleteResetDone += DaliDiscoverStatusEvent;

            Utility.Threading.ThreadedExecution(delegate { _daliDiscover.CompleteReset(); }, "DaliDiscoverProxy - Complete Reset");
        }

        public bool AbortScan()
        {
            if (_daliDiscover == null)
            {
                return false;
            }
            
            // Only progress forwarding is removed; the completion subscription stays, so a
            // completion the handler raises after the abort still reaches callers and removes it.
            _daliDiscover.DiscoverStatusEvent -= DaliDiscoverStatusEvent;
            _daliDiscover.AbortScan();

            return true;
        }

        public bool AbortScanSupported()
        {
            if (_daliDiscover == null)
            {
                return false;
            }

            return _daliDiscover.AbortScanSupported();
        }

        public bool AbortDeviceIdentificationSupported()
        {
            // Reports true whether or not a discover handler exists.
            return true;                      
        }

        #region Event Handlers

        /// <summary>
        /// Passes progress through unchanged, with this proxy as sender instead of the underlying
        /// handler.
        /// </summary>
        private void DaliDiscoverStatusEvent(object sender, DiscoverStatusEventArgs e)
        {
            if (DiscoverStatusEvent != null)
            {
                DiscoverStatusEvent(this, e);
            }
        }

        private void DaliDiscoverStatusEvent(object sender, ScanByRandomAddressAndCommissionEventArgs e)
        {
            // Unsubscribing before re-raising means status events arriving after completion are
            // not forwarded, and the next scan starts with a single set of subscriptions.
            _daliDiscover.DiscoverStatusEvent -= DaliDiscoverStatusEvent;
            _daliDiscover.ScanByRandomAddressAndCommissionDone -= DaliDiscoverStatusEvent;

            DaliDiscoverStatusEvent(e.ShortAddresses, e.Success);
        }

        private void DaliDiscoverStatusEvent(object sender, ScanByShortAddressEventArgs e)
        {
            _daliDiscover.DiscoverStatusEvent -= DaliDiscoverStatusEvent;
            _daliDiscover.ScanByShortAddressDone -= DaliDiscoverStatusEvent;

            DaliDiscoverStatusEvent(e.DiscoveredDevices, e.Success);
        }

        private void DaliDiscoverStatusEvent(object sender, ScanSingleDeviceAndCommissionEventArgs e)
        {
            _daliDiscover.DiscoverStatusEvent -= DaliDiscoverStatusEvent;
            _daliDiscover.ScanSingleDeviceAndCommissionDone -= DaliDiscoverStatusEvent;

            DaliDiscoverStatusEvent(e.ShortAddress, e.Success);
        }

        /// <summary>
        /// Handles only CompleteResetDone, the sole event wired to this overload.
        /// </summary>
        private void DaliDiscoverStatusEvent(object sender, BooleanResultEventArgs e)
        {
            _daliDiscover.CompleteResetDone -= DaliDiscoverStatusEvent;
            CompleteResetStatusEvent(e.Success);
        }        

        private void DeviceInitDoneHandler(object sender, EventArgs eventArgs)
        {
            // Removed first so a later InitAndIdentifyDevices call does not leave a second
            // subscription behind.
            _daliDiscover.DeviceInitDone -= DeviceInitDoneHandler;
            DeviceInitDoneHandler();
        }

        /// <summary>
        /// The result overloads share one name and are picked by argument type: DiscoveredDevices
        /// raises ScanByShortAddressDone, a dictionary raises ScanByRandomAddressAndCommissionDone,
        /// a byte? raises ScanSingleDeviceAndCommissionDone.
        /// </summary>
        private void DaliDiscoverStatusEvent(DiscoveredDevices discoveredDevices, bool success)
        {
            if (ScanByShortAddressDone != null)
            {
                ScanByShortAddressDone(this, new ScanByShortAddressEventArgs(discoveredDevices, success));
            }
        }

        private void DaliDiscoverStatusEvent(Dictionary<byte, bool> shortAddresses, bool success)
        {
            if (ScanByRandomAddressAndCommissionDone != null)
            {
                ScanByRandomAddressAndCommissionDone(this,
                    new ScanByRandomAddressAndCommissionEventArgs(shortAddresses, success));
            }
        }

        private void DaliDiscoverStatusEvent(byte? shortAddress, bool success)
        {
            if (ScanSingleDeviceAndCommissionDone != null)
            {
                ScanSingleDeviceAndCommissionDone(this, new ScanSingleDeviceAndCommissionEventArgs(shortAddress, success));
            }
        }

        /// <summary>
        /// Shared by CompleteReset's missing-handler path and the BooleanResultEventArgs handler.
        /// </summary>
        private void CompleteResetStatusEvent(bool success)
        {
            if (CompleteResetDone != null)
            {
                CompleteResetDone(this, new BooleanResultEventArgs(success));
            }
        }

        /// <summary>
        /// Shared by the missing-handler path and the DeviceInitDone handler, so subscribers see
        /// the same event either way.
        /// </summary>
        private void DeviceInitDoneHandler()
        {
            if (DeviceInitDone != null)
            {
                DeviceInitDone(this, new EventArgs());
            }
        }
        #endregion
    }
}
