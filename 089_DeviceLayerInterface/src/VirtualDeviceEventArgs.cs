using System;

namespace DeviceLayerInterface
{
    /// <summary>
    /// The virtual device that has been added.
    /// </summary>
    public class VirtualDeviceEventArgs : EventArgs
    {
        public IDevice VirtualDevice { get; set; }
    }
}
