/*
 * Device address pairing the IEEE address, kept in the inherited value, with the PAN id wrapped in
 * a ZigbeeNetworkAddress; equality and hashing use both.
 */
namespace NetworkLayout
{
    public class ZigbeeDeviceAddress : ZigbeeAddress
    {
        public ZigbeeDeviceAddress(ulong panId, ulong ieeeAddress)
        {
            Address = ieeeAddress;
            NetworkAddress = new ZigbeeNetworkAddress(panId);
        }

        public ZigbeeNetworkAddress NetworkAddress { get; private set; }

        public override bool Equals(object obj)
        {
            bool equals = base.Equals(obj);
            // Equal only when the IEEE values match and the other object is also a device address
            // with the same PAN id.
            if (!equals) { return false; }
            ZigbeeDeviceAddress zigbeeDeviceAddress = obj as ZigbeeDeviceAddress;
            if (zigbeeDeviceAddress != null)
            {
                return NetworkAddress.Equals(zigbeeDeviceAddress.NetworkAddress);
            }
            return false;
        }

        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            return hashCode + NetworkAddress.GetHashCode();
        }
    }
}
