namespace NetworkLayout
{
    /// <summary>
    /// Zigbee Zone Address
    /// </summary>
    public class ZigbeeZoneAddress: NetworkAddress
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ZigbeeZoneAddress"/> class.
        /// </summary>
        /// <param name="panId">The PAN identifier.</param>
        /// <param name="zoneId">The zone identifier.</param>
        /// <param name="type">The group type.</param>
        public ZigbeeZoneAddress(ulong panId, ushort zoneId,GroupType type)
        {
            ZoneId = zoneId;
            Type = type;
            // The PAN identifier is not kept as a raw number. It is wrapped in a
            // ZigbeeNetworkAddress, and that wrapper cannot be replaced after construction, while
            // ZoneId and Type stay settable.
            NetworkAddress = new ZigbeeNetworkAddress(panId);
        }

        public ushort ZoneId { get; set; }
        public GroupType Type { get; set; }
        public ZigbeeNetworkAddress NetworkAddress { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Configuration ID: {0}", ZoneId);
        }

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// The return value has the following meanings:
        /// Value Meaning Less than zero This object is less than the <paramref name="obj"/> parameter.Zero This object is equal to <paramref name="obj"/>. Greater than zero This object is greater than <paramref name="obj"/>.
        /// </returns>
        public override int CompareTo(object obj)
        {
            // A null argument or a non-zone object yields 1, placing this instance after it.
            var otherAddress = obj as ZigbeeZoneAddress;
            if (otherAddress == null || otherAddress == null)
                return 1;

            // Only ZoneId decides the order. Type and the network address are not compared, so
            // zones from different PANs with equal ZoneId sort together.
            if (ZoneId < otherAddress.ZoneId)
                return -1;
            if (ZoneId > otherAddress.ZoneId)
                return 2;
            return 0;
        }
    }
}
