namespace NetworkLayout
{
    /// <summary>
    /// Members take implicit values by position, so inserting or reordering one changes the numbers
    /// of all that follow.
    /// </summary>
    public enum AddressType
    {
        SelectedDevice,
        BroadcastAddress,
        GroupAddress,
        SpecificAddress
    }

    public enum DeviceInfo
    {
        Unknown,
        Actuator,
        ActiLume,
        CombiSensor,
        OccupancySensor,
        Remote
    }

    /// <summary>
    /// Unknown is the zero value, so a field of this type that is never set reads as Unknown.
    /// </summary>
    public enum DeviceType
    {
        Unknown,
        FLUO,
        HID,
        LED,
        CONTROL,
        COLOUR,
        EMERGENCY,
        SEQUENCER,
        END_DEVICE,
        COORDINATOR,
        ROUTER,
        SwitchBox,
    }

    public enum FirmwareReleaseLevel
    {
        Unknown,
        L,
        R
    }

    public enum GroupType
    {
        None,
        Occupancy,
        MultiWay
    }

    public enum MemorybankType
    {
        None,
        SubMemorybank,
        Memorybank
    }

    public enum NetworkState
    {
        None,
        Ok,
        Error,
        Collision
    }

    public enum ProtocolType
    {
        None,
        Dali,
        CodedMains,
        DMX,
        Zigbee,
        SolargG2,
        ArtNet,
        Nfc
    }

    /// <summary>
    /// Supported is the zero value, so a status that is never assigned defaults to Supported rather
    /// than Unsupported.
    /// </summary>
    public enum SupportStatus
    {
        Supported,
        PotentiallyUnsupported,
        Unsupported
    }
}
