/*
 * Shared base for Zigbee addresses, holding one 64-bit value that raises AddressChanged on real
 * changes and drives printing, equality, hashing and ordering.
 */
namespace NetworkLayout
{
    public abstract class ZigbeeAddress : NetworkAddress
    {
        private ulong _address;

        public ulong Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    InvokeAddressChanged();
                }
            }
        }

        public override string ToString()
        {
            // Uppercase hex padded to at least 12 digits, so 0x1A2B prints as 000000001A2B.
            return _address.ToString("X12");
        }

        public override bool Equals(object obj)
        {
            ZigbeeAddress zigbeeAddress = obj as ZigbeeAddress;
            if (zigbeeAddress != null)
            {
                return zigbeeAddress.Address == _address;
            }
            return false;
        }

        public override int GetHashCode()
        {
            int hashCode = 19;
            // For Address 5 this yields 19*31+5 = 594.
            hashCode = hashCode*31 + (int) Address;
            return hashCode;
        }

        public override int CompareTo(object obj)
        {
            ZigbeeAddress zigbeeAddress = obj as ZigbeeAddress;
            if (zigbeeAddress != null)
            {
                if (_address < zigbeeAddress.Address) { return -1; }
                if (_address > zigbeeAddress.Address) { return 1; }
                return 0;
            }

            // Anything that is not a ZigbeeAddress sorts as equal.
            return 0;
        }
    }
}
