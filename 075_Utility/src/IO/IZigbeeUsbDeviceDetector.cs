using System.Collections.Generic;

namespace Utility.IO
{
    /// <summary>
    /// The COM ports held by connected Zigbee sticks, and which stick holds a port.
    /// </summary>
    public interface IZigbeeUsbDeviceDetector : IUsbDeviceDetector
    {
        bool IsComportInUseByUsbDevices(string comPort);
        List<string> GetListOfComPortsInUseByConnectedUsbDevices();
        string GetSerialNumberOfUsbDeviceByComPort(string comPort);
    }
}
