using System;
using NetworkLayout;

namespace DeviceLayerInterface
{
    /// <summary>
    /// The device selected before the new selection, and the protocol of its node.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public IDevice PreviousDevice { get; set; }

        public ProtocolType CommType { get; set; }
    }
}
