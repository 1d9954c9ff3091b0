/*
 * Carries the UsbDevice given at construction to event handlers, exposing it through a read-only
 * property.
 */
using System;

namespace Utility.IO
{
    public class UsbDeviceInsertedRemovedEventArgs : System.EventArgs
    {
        private readonly UsbDevice _usbDevice;

        public UsbDeviceInsertedRemovedEventArgs(UsbDevice usbDevice)
        {
            _usbDevice = usbDevice;
        }

        public UsbDevice UsbDevice => _usbDevice;
    }
}
