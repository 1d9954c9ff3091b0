using System;
using NetworkLayout;

namespace DeviceLayerInterface
{
    /// <summary>
    /// The node whose short address has been set.
    /// </summary>
    public class AddressSetEventArgs : EventArgs
    {
        public NetworkNode NetworkNode { get; set; }
    }
}
