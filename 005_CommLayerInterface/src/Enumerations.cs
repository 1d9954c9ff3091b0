namespace CommLayerInterface
{
    /// <summary>
    /// The kind of connection a communication handler is registered under. Names that stand for
    /// the same connection share one value.
    /// </summary>
    public enum CommType
    {
        DaliUsb,
        DALI = DaliUsb,
        VComPort = DaliUsb,
        Nfc,
        PLC_NFC = Nfc,
        RealComPort = Nfc,
        DmxUsb,
        KnxUsb,
        FirmwareUpdate,
        XComm,
        ESP,
        None,
        Unknown = None,
        Ethernet,
        SerialPort,
        ComPort = SerialPort,
        Bluetooth,
        Ble = Bluetooth,
        SPI,
        FIFO,
        Log,
        Local,
        LocalDeviceBidirectional = Local,
        Simulator,
        Network,
        IP,
        HARMONY_USB,
        SPS_USB,
        BUS,
        Bootloader,
        Bsl,
        Mac,
        I2C,
        Lin,
        XcpOnETH,
        XcpOnLin,
        XcpOnCAN,
        XcpOnUsb
    }

    /// <summary>
    /// The kind of a communication message. Reads are 0, 2 and 5 and commands 0 to 4 (see
    /// <see cref="CommunicationMessage.IsReadMessage"/> and <see cref="CommunicationMessage.IsCommandMessage"/>).
    /// </summary>
    public enum MessageType
    {
        /// <summary>A command to a device that answers with data.</summary>
        Command = 0,
        Received = Command,
        /// <summary>A command to a device that carries data.</summary>
        WriteCommand = 1,
        /// <summary>A control command to the interface itself.</summary>
        Data = 3,
        CommandSend = Data,
        /// <summary>A memory-bank read.</summary>
        ReadParameter = 5,
        RDMessage = ReadParameter,
        READ = ReadParameter,
        /// <summary>A memory-bank write.</summary>
        WriteParameter = 6,
        WRMessage = WriteParameter,
        WRITE = WriteParameter
    }

    /// <summary>
    /// The outcome of a communication message or network operation.
    /// </summary>
    public enum Result
    {
        Success = 0,
        Successful = Success,
        Succeeded = Success,
        SUCCESS = Success,
        OK = Success,
        Ok = Success,
        Error,
        Failure = Error,
        Failed = Error,
        Fail = Error,
        Timeout,
        TimedOut = Timeout,
        ResponseTimedOut,
        NoDataAvail,
        NoDataAvailable = NoDataAvail,
        NoData = NoDataAvail,
        Collision,
        CommunicationError,
        COMM_SIO_ERROR = CommunicationError,
        CommunicationFailure = CommunicationError,
        ConnectionError,
        DirtyBitError,
        DeviceBusy,
        BadSequence,
        Aborted,
        InvalidResponse,
        NotSupported
    }

    /// <summary>
    /// The outcome a feature script expects of a message; <see cref="OkWithData"/> is
    /// <see cref="Result.Success"/>.
    /// </summary>
    public enum OperationResult
    {
        OkWithData = Result.Success
    }

    /// <summary>
    /// What a queue of device actions, a feature handler or a communication session does. The feature
    /// scripts tag their reads and writes under many names; every name for a read is
    /// <see cref="Read"/> and every name for a write is <see cref="Write"/>.
    /// </summary>
    public enum ReadWriteStatus
    {
        Reset = 0,
        Resetting = Reset,
        Verify = 1,
        Verifying = Verify,
        Read = 2,
        READ = Read,
        Reading = Read,
        ReadSingle = Read,
        ReadSilent = Read,
        ReadValue = Read,
        ReadString = Read,
        ReadState = Read,
        ReadRequested = Read,
        ReadError = Read,
        ReadFromDevice = Read,
        ReadingValues = Read,
        ReadStarted = Read,
        Read10 = Read,
        READ_DISPLAY = Read,
        OneDiagnoticsScriptRead = Read,
        SingleRead = Read,
        BackwardCompatibleRead = Read,
        NeedRead = Read,
        GetFeatureData = Read,
        Get = Read,
        Fetch = Read,
        Poll = Read,
        Request = Read,
        Sent = Read,
        Initial = Read,
        Success = Read,
        Upgraded = Read,
        End = Read,
        AwaitingResponse = Read,
        WaitingForResponse = Read,
        Device = Read,
        DeviceInvalidData = Read,
        Action = Read,
        OK = Read,
        Ok = Read,
        Failed = Read,
        High = Read,
        MediumPriority = Read,
        PriorityNormal = Read,
        Update = Read,
        Ready = Read,
        INITIALIZING = Read,
        Idle = Read,
        New = Read,
        Online = Read,
        Write = 3,
        WRITE = Write,
        Writing = Write,
        Written = Write,
        WriteValue = Write,
        WriteRead = Write,
        WriteState = Write,
        WriteRequested = Write,
        WriteError = Write,
        WriteToDevice = Write,
        WritingValues = Write,
        SingleWrite = Write,
        BackwardCompatibleWrite = Write,
        NeedWrite = Write,
        SetFeatureData = Write,
        Set = Write,
        Requested = Write,
        Pending = Write,
        InSuccess = Write,
        Start = Write,
        AwaitingConfirmation = Write,
        WaitingForNotifyAck = Write,
        File = Write,
        FeatureValueOutsideBoundaries = Write,
        ReadOnWrite = Write,
        ReadLed = Write,
        Command = Write,
        Unlock = Write,
        SceneRecall = Write,
        SetActivityOptions = Write,
        ACTIVITY_COMPLETED = Write,
        ReWrite = Write,
        ActionRequested = Write,
        WriteAll = 4,
        WriteNoVerify = 5,
        WritingAndVerifying = 6,
        Recovering = 7
    }

    /// <summary>
    /// How a setting item is offered for choice.
    /// </summary>
    public enum SettingsType
    {
        SinglePick,
        Combobox = SinglePick,
        COMBOBOX = SinglePick
    }

    /// <summary>
    /// Whether the interface is connected.
    /// </summary>
    public enum InterfaceConnectionStatus
    {
        NOT_CONNECTED,
        Disconnected = NOT_CONNECTED,
        CONNECTED,
        Connected = CONNECTED,
        CONNECTION_FAILED
    }

    /// <summary>
    /// How a commissioning run ended.
    /// </summary>
    public enum CommissioningStatus
    {
        OK,
        Commissioned = OK,
        Canceled
    }

    /// <summary>
    /// How many devices answered a scan; ordered, so that more than one compares greater than
    /// <see cref="One"/>.
    /// </summary>
    public enum NumberOfDevices
    {
        None,
        Zero = None,
        One,
        Multiple
    }

    /// <summary>
    /// The outcome of a discover or identify run.
    /// </summary>
    public enum Status
    {
        NotAvailable,
        SUCCESS
    }

    /// <summary>
    /// The outcome of initializing or finalizing a communication session.
    /// </summary>
    public enum StatusResultValue
    {
        Success,
        SUCCESS = Success,
        FAILED,
        TagNotInvalid
    }

    /// <summary>
    /// The step an add-to-network procedure has reached.
    /// </summary>
    public enum AddedToNetworkStep
    {
        Complete
    }
}
