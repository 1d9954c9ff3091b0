/*
 * Builds a NetworkAddress from a protocol and an address type, sending DALI and DMX512 to separate
 * helpers. Any other protocol, or an address type a helper does not handle, throws
 * InvalidEnumArgumentException.
 */
using System.ComponentModel;

namespace NetworkLayout
{
    public static class NetworkAddressFactory
    {
        public static NetworkAddress Create(ProtocolType protocolType, AddressType addressType, string addressAsString = null)
        {
            byte address = 0;

            switch (protocolType)
            {
                case ProtocolType.DALI:

                    // A null or empty string leaves address at 0. Otherwise Convert.ToByte needs
                    // decimal text from 0 to 255, so "256" throws OverflowException and "1A"
                    // throws FormatException.
                    if (!string.IsNullOrEmpty(addressAsString))
                    {
                        address = System.Convert.ToByte(addressAsString);
                    }

                    return CreateDaliAddress(addressType, address);

                case ProtocolType.DMX512:

                    // The address string is not used for DMX512, where only broadcast is handled.
                    return CreateDmxAddress(addressType);

                default:

                    throw new InvalidEnumArgumentException(Strings.PROTOCOL_TYPE_DOES_NOT_EXIST);
            }
        }

        private static DaliAddress CreateDaliAddress(AddressType addressType, byte address)
        {
            switch (addressType)
            {
                case AddressType.BroadCast:
                    return DaliAddress.BroadCastAddress;

                case AddressType.Group:
                    DaliAddress groupAddress = DaliAddress.GroupAddressOffset;

                    // The group address is the offset's Address plus the parsed number; for
                    // example, group 3 becomes the offset plus 3.
                    groupAddress.Address += address;

                    return groupAddress;

                case AddressType.Unicast:
                    return new DaliAddress(address);

                default:
                    throw new InvalidEnumArgumentException(Strings.TYPE_OF_ADDRESS_DOES_NOT_EXIST);
            }
        }

        private static DMXAddress CreateDmxAddress(AddressType addressType)
        {
            switch (addressType)
            {
                case AddressType.BroadCast:
                    return DMXAddress.BroadCastAddress;

                default:
                    throw new InvalidEnumArgumentException(Strings.TYPE_OF_ADDRESS_DOES_NOT_EXIST);
            }
        }
    }
}
