/*
 * Watches system USB plug and unplug notifications through LibUsbDotNet and keeps a list of
 * connected devices for one vendor and product id. The constructor opens a device notifier and
 * subscribes to it. Each notification is first filtered by the subclass's
 * IsVendorAndProductSpecificDevice. An arrival then goes to the subclass's add method and raises
 * UsbDeviceInserted, while a completed removal goes to its remove method and raises
 * UsbDeviceRemoved. Subclasses decide how notification arguments become UsbDevice instances and
 * how the list changes. Dispose detaches the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibUsbDotNet.DeviceNotify;

namespace Utility.IO
{
    public abstract class UsbDeviceDetector : IUsbDeviceDetector, IDisposable
    {
        private readonly ushort _vendorId;
        private readonly ushort _productId;

        private readonly IDeviceNotifier _notifier;
        /// <summary>
        /// The list object doubles as the lock taken by IsUsbDeviceConnected,
        /// AddConnectedUsbDevices and the protected accessor.
        /// </summary>
        private readonly List<UsbDevice> _listOfConnectedUsbDevices;

        protected abstract UsbDevice AddUsbDeviceToListOfConnectedUsbDevices(
            DeviceNotifyEventArgs deviceNotifyEventArguments);
        protected abstract UsbDevice RemoveUsbDeviceFromListOfConnectedUsbDevices(
            DeviceNotifyEventArgs deviceNotifyEventArguments);
        protected abstract bool UsbDeviceExistsInListOfConnectedUsbDevices(UsbDevice usbDevice);
        protected abstract bool IsVendorAndProductSpecificDevice(
            DeviceNotifyEventArgs deviceNotifyEventArguments);

        protected UsbDeviceDetector(ushort vendorId, ushort productId)
        {
            _vendorId = vendorId;
            _productId = productId;

            _listOfConnectedUsbDevices = new List<UsbDevice>();

            _notifier = DeviceNotifier.OpenDeviceNotifier();
            // Notifications can arrive as soon as this subscription is made; Dispose is what
            // removes it.
            _notifier.OnDeviceNotify += DeviceNotificationArrived;
        }

        #region Usb Device Inserted Event

        public event EventHandler<UsbDeviceInsertedRemovedEventArgs> UsbDeviceInserted;
        #endregion

        #region Usb Device Removed Event

        public event EventHandler<UsbDeviceInsertedRemovedEventArgs> UsbDeviceRemoved;
        #endregion

        public int VendorId => _vendorId;

        public int ProductId => _productId;

        public string VendorIdAsString => $"0x{_vendorId.ToString("x4").ToUpper()}";

        public string ProductIdAsString => $"0x{_productId.ToString("x4").ToUpper()}";

        protected List<UsbDevice> ListOfConnectedUsbDevices
        {
            get
            {
                lock (_listOfConnectedUsbDevices)
                    return _listOfConnectedUsbDevices;
            }
        }

        /// <summary>
        /// Calls the parameterless overload, which only detaches the notification handler, so later
        /// plug events no longer reach this detector.
        /// </summary>
        public virtual void Dispose() => DeviceNotificationArrived();

        public bool IsUsbDeviceConnected(UsbDevice usbDevice)
        {
            // A null device throws ArgumentNullException with the parameter name before the list
            // is searched.
            ThrowArgumentExceptionOnNull(nameof(usbDevice), usbDevice);

            lock (_listOfConnectedUsbDevices)
            {
                // Uses UsbDevice.Equals, so an equal device counts as connected, not only the
                // same instance.
                return _listOfConnectedUsbDevices.Any(connectedUsbDevice => connectedUsbDevice.Equals(usbDevice));
            }
        }

        public virtual void AddConnectedUsbDevices(List<UsbDevice> listOfUsbDevices)
        {
            lock (_listOfConnectedUsbDevices)
            {
                foreach (UsbDevice usbDevice in listOfUsbDevices)
                {
                    // Duplicates are decided by the subclass's existence check, so passing the
                    // same devices twice adds each one once as far as that check recognises them.
                    if (UsbDeviceExistsInListOfConnectedUsbDevices(usbDevice))
                        continue;

                    _listOfConnectedUsbDevices.Add(usbDevice);
                }
            }
        }

        public void InvokeUsbDeviceInserted(UsbDevice usbDevice)
        {
            // The null-conditional call skips raising when no handler is attached; otherwise
            // handlers run synchronously before this method returns.
            UsbDeviceInserted?.Invoke(this, new UsbDeviceInsertedRemovedEventArgs(usbDevice));
        }

        public void InvokeUsbDeviceRemoved(UsbDevice usbDevice)
        {
            UsbDeviceRemoved?.Invoke(this, new UsbDeviceInsertedRemovedEventArgs(usbDevice));
        }

        protected void ThrowArgumentExceptionOnNull(string argumentName, object objectToCheckOnNull)
        {
            if (objectToCheckOnNull == null)
                throw new ArgumentNullException(argumentName);
        }

        private void DeviceNotificationArrived(
            object sender,
            DeviceNotifyEventArgs deviceNotifyEventArguments)
        {
            UsbDevice usbDevice;

            // Notifications for other devices are dropped before their event type is looked at.
            if (!IsVendorAndProductSpecificDevice(deviceNotifyEventArguments))
                return;

            // Only DeviceArrival and DeviceRemoveComplete are acted on; any other event type
            // leaves the list unchanged and raises no event.
            if (deviceNotifyEventArguments.EventType == EventType.DeviceArrival)
            {
                usbDevice = AddUsbDeviceToListOfConnectedUsbDevices(deviceNotifyEventArguments);

                InvokeUsbDeviceInserted(usbDevice);

                return;
            }

            if (deviceNotifyEventArguments.EventType == EventType.DeviceRemoveComplete)
            {
                usbDevice = RemoveUsbDeviceFromListOfConnectedUsbDevices(deviceNotifyEventArguments);

                InvokeUsbDeviceRemoved(usbDevice);
            }
        }

        /// <summary>
        /// Shares the handler's name but takes no parameters; it removes the subscription made in
        /// the constructor and is reached only from Dispose.
        /// </summary>
        private void DeviceNotificationArrived() => _notifier.OnDeviceNotify -= DeviceNotificationArrived;
    }
}
