using System;
using System.Globalization;

namespace NetworkLayout
{
    /// <summary>
    /// DALI network address
    /// </summary>
    public class DaliAddress : NetworkAddress
    {
        /// <summary>
        /// Broadcast address
        /// </summary>
        private const byte BROADCAST_ADDRESS = 0xFF;

        /// <summary>
        /// Highest short address; every address above it is a group or the broadcast address
        /// </summary>
        private const byte BROADCAST_ADDRESS_RANGE_START = 63;

        /// <summary>
        /// Address of group 0; group n has the address GROUP_ADDRESS_OFFSET + n
        /// </summary>
        private const byte GROUP_ADDRESS_OFFSET = 64;

        /// <summary>
        /// store-variable for the shortAddress value
        /// </summary>
        private byte _shortAddress = BROADCAST_ADDRESS;

        /// <summary>
        /// Constructor DALI address with address object
        /// </summary>
        /// <param name="shortAddress">Sets the shortAddress for the constructed object</param>
        public DaliAddress(byte shortAddress)
        {
            this._shortAddress = shortAddress;
            this.IsBroadcastAddress = this._shortAddress == BROADCAST_ADDRESS;
        }

        /// <summary>
        /// Gets the broadcast address
        /// </summary>
        public static DaliAddress BroadCastAddress
        {
            // Each access returns a new instance, so callers may change its Address without
            // affecting other users.
            get { return new DaliAddress(BROADCAST_ADDRESS); }
        }

        /// <summary>
        /// Gets the group address offset
        /// </summary>
        public static DaliAddress GroupAddressOffset
        {
            get { return new DaliAddress(GROUP_ADDRESS_OFFSET); }
        }

        /// <summary>
        /// Gets the address Value
        /// </summary>
        public byte Address
        {
            get
            {
                return this._shortAddress;
            }
            set
            {
                // Assigning the current value again raises no AddressChanged notification.
                if (this._shortAddress != value)
                {
                    this._shortAddress = value;
                    // The flag is recomputed before the event fires, so handlers already see the
                    // new broadcast state.
                    this.IsBroadcastAddress = this._shortAddress == BROADCAST_ADDRESS;
                    this.InvokeAddressChanged();
                }
            }
        }

        /// <summary>
        /// Returns a string that represents the DaliAddress.
        /// </summary>
        /// <returns>A string that represents the DaliAddress.</returns>
        public override string ToString()
        {
            // The broadcast check comes first so that 0xFF always shows the broadcast text and
            // never falls into the group branch.
            if (this._shortAddress == BROADCAST_ADDRESS)
            {
                return Strings.BROADCAST_DESCRIPTION;
            }

            if (this._shortAddress > BROADCAST_ADDRESS_RANGE_START)
            {
                // Group addresses are shown relative to GROUP_ADDRESS_OFFSET, behind the group
                // abbreviation.
                return Strings.GROUP_ADDRESS_ABBREVIATION + Convert.ToInt32(this._shortAddress - GROUP_ADDRESS_OFFSET);
            }

            return this._shortAddress.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The object to compare with the current DaliAddress instance.</param>
        /// <returns>true if the specified object is equal to the current DaliAddress instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            DaliAddress addressToCompare = obj as DaliAddress;
            // A null or non-DaliAddress argument is never equal.
            return (addressToCompare == null) ? false : addressToCompare.Address == this._shortAddress;
        }

        /// <summary>
        /// Returns the hash code for this DaliAddress.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            int result = 37;
            // The hash depends only on Address. For example, Address 5 gives 37 * 37 + 5 = 1374.
            result = result * 37 + this.Address;
            return result;
        }

        /// <summary>
        /// Compares this DaliAddress with the passed object
        /// </summary>
        /// <param name="obj">Objct to compare with this DaliAddress</param>
        /// <returns>
        /// -1, if this DaliAddress smaller than passed object.
        /// 0, if this DaliAddress is equal to passed object or the passed object is no DaliAddress.
        /// 1, if this DaliAddress greater than passed object.
        /// </returns>
        public override int CompareTo(object obj)
        {
            DaliAddress otherAddress = obj as DaliAddress;

            // A null or non-DaliAddress argument compares as equal (0), not as smaller or larger.
            if (otherAddress == null)
            {
                return 0;
            }

            if (this._shortAddress == otherAddress.Address)
            {
                return 0;
            }

            // Broadcast ranks below every other address: this is greater when the other is
            // broadcast, and smaller when this is broadcast.
            if (otherAddress.Address == BROADCAST_ADDRESS)
            {
                return 1;
            }

            if (this._shortAddress == BROADCAST_ADDRESS)
            {
                return -1;
            }

            if (this._shortAddress < otherAddress.Address)
            {
                return -1;
            }

            return 1;
        }
    }
}
