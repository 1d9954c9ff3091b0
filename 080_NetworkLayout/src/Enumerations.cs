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
        SpecificAddress,
        IPAndPort,
        OPCServerPath,
        Default = SelectedDevice,
        BroadCast = BroadcastAddress,
        Group = GroupAddress,
        Unicast = SpecificAddress
    }

    public enum DeviceInfo
    {
        Unknown,
        Actuator,
        ActiLume,
        CombiSensor,
        OccupancySensor,
        Remote,
        LedModule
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
        ControlContact,
        Hid = HID,
        Led = LED,
        Control = CONTROL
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
        Memorybank,
        NTAG_I2C,
        NTAG_I2C_PLUS
    }

    public enum NetworkState
    {
        None,
        Ok,
        Error,
        Collision,
        Configured,
        Offline,
        Unknown = None,
        NOT_PRESENT = Offline,
        TemporaryUsed = Collision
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
        Nfc,
        Ethernet,
        UART,
        Bluetooth,
        SPI,
        FIFO,
        Log,
        Control,
        KnxTp,
        FirmwareUpdate,
        XComm,
        Hid,
        Rf,
        Plc,
        ERP,
        DALI = Dali,
        Group = Dali,
        DMX512 = DMX
    }

    /// <summary>
    /// Supported is the zero value, so a status that is never assigned defaults to Supported rather
    /// than Unsupported.
    /// </summary>
    public enum SupportStatus
    {
        Supported,
        PotentiallyUnsupported,
        Unsupported,
        NotSupported = Unsupported
    }
}
