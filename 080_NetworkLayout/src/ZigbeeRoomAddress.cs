namespace NetworkLayout
{
    /// <summary>
    /// Zigbee Room Address
    /// </summary>
    public class ZigbeeRoomAddress: NetworkAddress
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ZigbeeRoomAddress"/> class.
        /// </summary>
        /// <param name="controlAreaId">The control area identifier.</param>
        /// <param name="heartBeatId">The heart beat identifier.</param>
        /// <param name="configurationId">The configuration identifier.</param>
        public ZigbeeRoomAddress(ushort controlAreaId,ushort heartBeatId, ushort configurationId)
        {
            // The controlAreaId argument is stored as RoomId; the other two identifiers are kept
            // as given.
            RoomId = controlAreaId;
            HeartBeatId = heartBeatId;
            ConfigurationId = configurationId;
        }

        public ushort RoomId { get; private set; }
        public ushort HeartBeatId { get; private set; }
        public ushort ConfigurationId { get; private set; }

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
            // A null argument or an object of any other type yields 1, so this instance sorts
            // after it.
            var otherAddress = obj as ZigbeeRoomAddress;
            if (otherAddress== null || otherAddress==null)
                return 1;

            // Ordering uses RoomId alone. HeartBeatId and ConfigurationId have no effect on the
            // result, so two addresses with the same room but different configurations fall in the
            // same position.
            if (RoomId < otherAddress.RoomId)
                return -1;
            if (RoomId > otherAddress.RoomId)
                return 2;
            return 0;
        }
    }
}
