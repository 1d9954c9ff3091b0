using System;
using System.Collections.Generic;

namespace Utility.IO
{
    /// <summary>
    /// Keeps the connected devices of one vendor and product and reports their arrival and removal.
    /// </summary>
    public interface IUsbDeviceDetector
    {
        event EventHandler<UsbDeviceInsertedRemovedEventArgs> UsbDeviceInserted;
        event EventHandler<UsbDeviceInsertedRemovedEventArgs> UsbDeviceRemoved;
        int VendorId { get; }
        int ProductId { get; }
        string VendorIdAsString { get; }
        string ProductIdAsString { get; }
        bool IsUsbDeviceConnected(UsbDevice usbDevice);
        void AddConnectedUsbDevices(List<UsbDevice> listOfUsbDevices);
        void InvokeUsbDeviceInserted(UsbDevice usbDevice);
        void InvokeUsbDeviceRemoved(UsbDevice usbDevice);
    }
}
