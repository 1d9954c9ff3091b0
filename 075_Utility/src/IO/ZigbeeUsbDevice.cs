using System;
using System.Collections.Generic;

namespace Utility.IO
{ 
    public class ZigbeeUsbDevice : UsbDevice, IEquatable<ZigbeeUsbDevice>
    {
        /// <summary>
        /// Settable list of the device's serial ports; it starts empty and is not filled in by the
        /// constructor.
        /// </summary>
        public List<string> ComPorts { get; set; } = new List<string>();

        public ZigbeeUsbDevice(int vendorId, int productId, string serialNumber, string name) : base(vendorId, productId, serialNumber, name)
        {

        }

        /// <summary>
        /// Hides rather than overrides; equality comes entirely from the UsbDevice base comparison.
        /// </summary>
        public new bool Equals(ZigbeeUsbDevice other)
        {
            return base.Equals(other);
        }


    }
}
