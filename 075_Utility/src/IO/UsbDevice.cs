/*
 * Describes one USB device by vendor id, product id, serial number and name, with hexadecimal
 * string forms of the two ids and an equality test over the ids and the serial number.
 */
using System;

namespace Utility.IO
{
    public class UsbDevice : IEquatable<UsbDevice>
    {
        private readonly int _vendorId;
        private readonly int _productId;
        private string _serialNumber;
        private string _name;

        public UsbDevice(int vendorId, int productId, string serialNumber, string name)
        {
            _vendorId = vendorId;
            _productId = productId;
            _serialNumber = serialNumber;
            _name = name;
        }

        public int VendorId => _vendorId;

        /// <summary>
        /// Formats as four lowercase hex digits and then uppercases them, so 1027 becomes "0x0403";
        /// an id above 0xFFFF prints more than four digits.
        /// </summary>
        public string VendorIdAsString => $"0x{_vendorId.ToString("x4").ToUpper()}";

        public int ProductId => _productId;

        public string ProductIdAsString => $"0x{_productId.ToString("x4").ToUpper()}";

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool Equals(int vendorId, int productId, string serialNumber)
        {
            // Serial numbers compare without regard to case because both sides are uppercased.
            // Name plays no part, so two devices that differ only in name are equal.
            return _vendorId == vendorId && _productId == productId && _serialNumber.ToUpper() == serialNumber.ToUpper();
        }

        public bool Equals(UsbDevice other)
        {
            return Equals(other.VendorId, other.ProductId, other.SerialNumber);
        }  
    }
}
