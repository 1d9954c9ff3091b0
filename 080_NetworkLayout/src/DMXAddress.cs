/*
 * Holds a DMX address as six colon-separated hexadecimal byte segments, checked in the constructor
 * and whenever Address changes, before the text is stored. The stored text is used for equality,
 * hashing, ordering and display. The inherited broadcast flag is recomputed on every store, and a
 * changed address raises AddressChanged.
 */
using System;
using System.Globalization;

namespace NetworkLayout
{
    public class DMXAddress : NetworkAddress
    {
        private const string BROADCAST_ADDRESS = "FF:FF:FF:FF:FF:FF";

        private string _dmxAddress = string.Empty;

        public DMXAddress(string dmxAddress)
        {
            // Parsing runs first, so an invalid string throws ArgumentException before any field
            // is assigned.
            ParseDmxAddress(dmxAddress);
            _dmxAddress = dmxAddress;
            // The ordinal comparison is case sensitive, so "ff:ff:ff:ff:ff:ff" passes parsing but
            // is not flagged as broadcast.
            IsBroadcastAddress = string.CompareOrdinal(_dmxAddress, BROADCAST_ADDRESS) == 0;
        }

        /// <summary>
        /// Each read builds a new instance.
        /// </summary>
        public static DMXAddress BroadCastAddress => new DMXAddress(BROADCAST_ADDRESS);

        public string Address
        {
            get
            {
                return _dmxAddress;
            }

            set
            {
                // Assigning the same text changes nothing and raises no event.
                if (_dmxAddress != value)
                {
                    ParseDmxAddress(value);

                    _dmxAddress = value;

                    IsBroadcastAddress = string.CompareOrdinal(_dmxAddress, BROADCAST_ADDRESS) == 0;

                    InvokeAddressChanged();
                }
            }
        }

        public byte Port { get; set; }

        public override string ToString()
        {
            if (_dmxAddress.Equals(BROADCAST_ADDRESS))
            {
                return Strings.BROADCAST;
            }

            return _dmxAddress;
        }

        public override bool Equals(object obj)
        {
            DMXAddress address = obj as DMXAddress;

            if (address != null)
            {
                return address.Address == _dmxAddress;
            }

            return false;
        }

        public override int GetHashCode()
        {
            int hash = 3;

            // Only the address text is hashed, matching Equals; the result is 15 plus the string's
            // hash.
            hash = hash * 5 + Address.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Broadcast sorts before every other address, and the rest sort by ordinal text. An object
        /// that is not a DMXAddress compares as 0.
        /// </summary>
        public override int CompareTo(object obj)
        {
            DMXAddress other = obj as DMXAddress;

            if (other == null)
            {
                return 0;
            }

            if (string.CompareOrdinal(_dmxAddress, other.Address) == 0)
            {
                return 0;
            }

            if (other.Address.Equals(BROADCAST_ADDRESS))
            {
                return 1;
            }

            if (_dmxAddress.Equals(BROADCAST_ADDRESS))
            {
                return -1;
            }

            if (string.CompareOrdinal(_dmxAddress, other.Address) < 0)
            {
                return -1;
            }

            if (string.CompareOrdinal(_dmxAddress, other.Address) > 0)
            {
                return 1;
            }

            return 0;
        }

        private void ParseDmxAddress(string dmxAddress)
        {
            string[] segments = dmxAddress.Split(':');

            if (segments.Length != 6)
            {
                throw new ArgumentException(Strings.INVALID_DMX_ADDRESS_SEGMENT_COUNT, nameof(dmxAddress));
            }

            foreach (string segment in segments)
            {
                // HexNumber accepts hex digits without a "0x" prefix whose value fits a byte, so
                // "0A" passes while "1FF" and an empty segment fail.
                if (!byte.TryParse(segment, NumberStyles.HexNumber, null, out byte result))
                {
                    throw new ArgumentException(Strings.INVALID_DMX_ADDRESS_FORMAT, nameof(dmxAddress));
                }
            }
        }
    }
}
