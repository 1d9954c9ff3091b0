using System;
using System.Collections.Generic;

namespace Utility.IO
{
    /// <summary>
    /// Tells whether one USB device (by vendor and product id) is present, which COM ports it
    /// holds, and when it is plugged in or out.
    /// </summary>
    public interface IUsbDetector : IDisposable
    {
        bool IsConnected();
        List<string> GetComPortsForUsbDevice();
        bool ComportMatchesDevice(string port);
        event EventHandler UsbDeviceInserted;
        event EventHandler UsbDeviceRemoved;
    }
}
