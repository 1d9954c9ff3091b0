using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayerInterface;
using DaliCommunicationModule;

/// <inheritdoc />
// ReSharper disable once UnusedMember.Global
internal class DaliCommunicationService : IDaliCommunicationModule
{
    /// <summary>
    ///     Max level of the dali lamp.
    /// </summary>
    private const int MAX_LEVEL_COMMAND = 5;

    /// <summary>
    ///     Min level of the dali lamp.
    /// </summary>
    private const int MIN_LEVEL_COMMAND = 6;

    /// <summary>
    ///     Constant defining COM setting for requesting level.
    /// </summary>
    private const int QUERY_ACTUAL_LEVEL = 160;

    /// <summary>
    ///     Setting up arc power for the DALI driver
    /// </summary>
    private const int DIRECT_ARC_POWER_CONTROL = -1;

    /// <summary>
    ///     CMD id representing "Add device to group 0" command.
    /// </summary>
    private const int ADD_TO_GROUP_0_CMD = 96;

    /// <summary>
    ///     CMD id representing "Remove from device 0" command.
    /// </summary>
    private const int REMOVE_FROM_GROUP_0_CMD = 112;

    /// <summary>
    ///     Broadcast address that reaches all devices connected on the dali block.
    /// </summary>
    private const byte BROADCAST_ADDRESS = 255;

    /// <summary>
    ///     List of available communication interfaces.
    /// </summary>
    private readonly List<IDaliCommunicator> _daliIoHandlers;

    /// <summary>
    ///     Instance of class taking care of memory bank operations.
    /// </summary>
    private readonly IDaliMemory _mbModule;

    /// <summary>
    ///     Instance of class taking care of DALI devices discovery.
    /// </summary>
    private readonly DaliDiscoveryController _discovery;

    /// <summary>
    ///     Instance of DALI driver that handles commands.
    /// </summary>
    private readonly IDaliTransmitter _command;

    /// <summary>
    ///     True if identification blinking is currently happening.
    /// </summary>
    private bool _blinking;

    /// <summary>
    ///     True if identification blinking should stop.
    /// </summary>
    private bool _stopBlinking;

    /// <summary>
    ///     Thread hosting the blinking.
    /// </summary>
    private Thread _blinkThread;

    /// <summary>
    ///     The router, memory access and discovery work on the same list of communicators; their
    ///     events are handed on as this service's.
    /// </summary>
    internal DaliCommunicationService(List<IDaliCommunicator> handlers, IDaliTransmitter command, IDaliMemory mbModule,
        DaliDiscoveryController discovery)
    {
        _daliIoHandlers = handlers;
        _command = command;
        _mbModule = mbModule;
        _discovery = discovery;
        _discovery.DevicesFound += OnDiscover;
        _discovery.CommissioningFinished += OnCommissioning;
        foreach (var handler in handlers)
        {
            handler.Logged += OnLoggingValueReceived;
            handler.Sniffed += OnSniffingReceived;
        }
    }

    #region Events

    /// <summary>
    ///     Event invoked when some logging data is(logging data: command exchanged, log message etc.) received/sent.
    /// </summary>
    public event EventHandler<LoggingEventArgs> OnLoggingEvent;

    /// <summary>
    ///     Event invoked when some sniffing data is received.
    /// </summary>
    public event EventHandler<SniffingEventArgs> OnSniffingDataEvent;

    /// <summary>
    ///     Event invoked when some devices are discovered.
    ///     EventHandler which is triggered once new device was discovered with Discover()
    /// </summary>
    public event EventHandler<DiscoverEventArgs> OnDiscoverEvent;

    /// <summary>
    ///     Event raised when some of the devices is added to the network by the Commissioning process.
    ///     EventHandler which is triggered once new device has been assigned new short address.
    /// </summary>
    public event EventHandler<DiscoverEventArgs> OnCommissioningEvent;

    #endregion Events

    #region Properties

    /// <inheritdoc />
    /// <summary>
    ///     Property holding currently selected communication interface.
    /// </summary>
    public string SelectedInterface
    {
        // The getter reads only the first enabled handler, while the setter writes the value to
        // every handler. First throws when no handler is enabled.
        get => _daliIoHandlers.First(x => x.IsEnabled).SelectedInterface;
        // Setting the value on all handlers is what lets IsEnabled pick the matching one for later
        // calls.
        set => _daliIoHandlers.ForEach(x => x.SelectedInterface = value);
    }

    /// <inheritdoc />
    /// <summary>
    ///     Property holding true if currently selected communication interface is connected.
    /// </summary>
    public bool IsConnected => _daliIoHandlers.First(x => x.IsEnabled).IsConnected;

    /// <inheritdoc />
    /// <summary>
    ///     Property holding true if currently selected communication interface supports sniffing.
    /// </summary>
    public bool SniffingAvailable => _daliIoHandlers.First(x => x.IsEnabled).IsBusy;

    /// <inheritdoc />
    /// <summary>
    ///     Property holding true if currently selected communication interface supports power switching.
    /// </summary>
    public bool PowerSwitchable => _daliIoHandlers.First(x => x.IsEnabled).IsRunning;

    #endregion Properties

    /// <inheritdoc />
    /// <summary>
    ///     Method used for showing settings window of the selected communication interface.
    /// </summary>
    public void ShowSettingsWindow() => _daliIoHandlers.First(x => x.IsEnabled).Refresh();

    /// <inheritdoc />
    /// <summary>
    ///     Returns list of available Dali communication interfaces.
    /// </summary>
    public Dictionary<string, string> GetAvailableInterfaces()
    {
        // Every handler's interfaces are merged into one dictionary. Union removes only pairs
        // equal in both key and value, so a key that two handlers report with different values
        // makes ToDictionary throw.
        var interfaces = new Dictionary<string, string>();
        foreach (var daliInterface in _daliIoHandlers)
            interfaces = interfaces.Union(daliInterface.GetInterfaces())
                .ToDictionary(k => k.Key, v => v.Value);

        // An empty dictionary is returned when no handler reports any interface.
        return interfaces;
    }

    /// <inheritdoc />
    /// <summary>
    ///     Returns list of available COM ports.
    /// </summary>
    public Dictionary<string, string> GetAvailablePorts(string daliInterface)
    {
        // The string comparison is exact and case sensitive. Any value other than "RS232" goes to
        // the other handler type, and a null value throws.
        return daliInterface.Equals("RS232")
            // ReSharper disable once PossibleNullReferenceException
            ? _daliIoHandlers.First(x => x is DaliSetCommand).GetInterfaceInfo(daliInterface)
            // ReSharper disable once PossibleNullReferenceException
            : _daliIoHandlers.First(x => x is DaliQueryCommand).GetInterfaceInfo(daliInterface);
    }

    /// <inheritdoc />
    /// <summary>
    ///     Method used for connecting current communication interface.
    /// </summary>
    public void Connect() => _daliIoHandlers.First(x => x.IsEnabled).StartSniffing();

    /// <inheritdoc />
    /// <summary>
    ///     Method used for disconnecting all communication interfaces.
    /// </summary>
    public void Disconnect() => _daliIoHandlers.ForEach(x => x.StopSniffing());

    /// <inheritdoc />
    /// <summary>
    ///     Method used for sending non query data over the current communication interface.
    ///     Covers all 16-bit commands and 24-bit commands defined in the standard with values of unused part set to 0.
    /// </summary>
    public CommunicationData CommandSend(byte shortAddress, int cmdId, byte data)
    {
        // The transmitter's response is passed back unchanged to the caller.
        var response = _command.Transmit(shortAddress, cmdId, data);
        return response;
    }

    /// <inheritdoc />
    /// <summary>
    ///     Method used to read memory bank.
    /// </summary>
    public CommunicationData Read(byte shortAddress, ushort memoryBank, byte address, byte nrOfBytes)
    {
        // The memory operation's response is passed back unchanged, including any error it
        // carries.
        var response = _mbModule.ReadMemoryBank(shortAddress, memoryBank, address, nrOfBytes);
        return response;
    }

    /// <inheritdoc />
    /// <summary>
    ///     Method used to write memory bank.
    /// </summary>
    public CommunicationData Write(byte shortAddress, ushort memoryBank, byte address, byte[] data)
    {
        // The write result is passed back unchanged to the caller.
        var response = _mbModule.WriteMemoryBank(shortAddress, memoryBank, address, data);
        return response;
    }

    /// <inheritdoc />
    /// <summary>
    ///     Method used to reset DTR (used to target device during memory operations).
    /// </summary>
    public void ResetDtr()
    {
        // The reset is delegated entirely to the memory module.
        _mbModule.ResetDevice();
    }

    /// <inheritdoc />
    /// <summary>
    ///     Performs random address scanning.
    /// </summary>
    public NumberOfDevices ScanByRandomAddress(byte customAddress = BROADCAST_ADDRESS) =>
        _discovery.GetDeviceCount(customAddress);

    /// <inheritdoc />
    /// <summary>
    ///     Performs short address scanning.
    /// </summary>
    public DiscoveredDevices ScanByShortAddress() => _discovery.DiscoverDevices();

    /// <inheritdoc />
    /// <summary>
    ///     Performs short address scanning and returns discovered devices.
    /// </summary>
    public byte? ScanSingleDeviceByShortAddress() => _discovery.FindSingleDeviceAddress();

    /// <inheritdoc />
    /// <summary>
    ///     Initializes commissioning process on a single unaddressed device
    /// </summary>
    public byte? CommissionSingleDevice() => _discovery.TryGetShortAddress();

    /// <inheritdoc />
    /// <summary>
    ///     Initializes commissioning process on all devices, including those already assigned with short address.
    /// </summary>
    public List<byte> CommissionAllDevices() => _discovery.ListShortAddresses();

    /// <inheritdoc />
    /// <summary>
    ///     Initializes commissioning process on all unaddressed devices.
    /// </summary>
    public List<byte> CommissionUncommissionedDevices() => _discovery.ListUnusedShortAddresses();

    /// <inheritdoc />
    /// <summary>
    ///     Initializes commissioning process on all devices not assigned with the short addresses provided.
    /// </summary>
    public List<byte> CommissionUncommissionedDevicesAndDevicesOnShortAddress(List<byte> shortAddresses) =>
        _discovery.ResetShortAddresses(shortAddresses);

    /// <inheritdoc />
    /// <summary>
    ///     Removes short address from all devices connected to the DALI network and resets their state.
    /// </summary>
    public bool CompleteReset() => _discovery.IsBusReady();

    /// <inheritdoc />
    /// <summary>
    ///     Returns Commands entity reference which contains all necessary info so that all commands available to the
    ///     interface are supported and mapped.
    /// </summary>
    public Commands GetCommands() => _daliIoHandlers.First(x => x.IsEnabled).GetCommands();

    /// <inheritdoc />
    /// <summary>
    ///     Starts sniffing if the intrface supports that.
    /// </summary>
    public bool StartSniffing() => _daliIoHandlers.First(x => x.IsEnabled).CheckStatus();

    /// <inheritdoc />
    /// <summary>
    ///     Stops sniffing if the intrface supports that.
    /// </summary>
    public void StopSniffing() => _daliIoHandlers.First(x => x.IsEnabled).ClearLog();

    /// <inheritdoc />
    /// <summary>
    ///     Switches power supply
    /// </summary>
    public void SwitchPowerSupply(bool on)
    {
        // ReSharper disable once PossibleNullReferenceException
        if (SelectedInterface != null && IsConnected)
            _daliIoHandlers.First(x => x.IsEnabled).SetAnalogOutput(on);
    }

    /// <inheritdoc />
    /// <summary>
    ///     Gets application of the currently selected interface.
    /// </summary>
    public string GetApplication() => _daliIoHandlers.First(x => x.IsEnabled).GetVersion();

    /// <inheritdoc />
    /// <summary>
    ///     Gets interface application unique ID.
    /// </summary>
    public string GetApplicationUniqueId(int? id = null) =>
        _daliIoHandlers.First(x => x.IsEnabled).GetDeviceName(id);

    /// <inheritdoc />
    /// <summary>
    ///     Gets interface version number.
    /// </summary>
    public string GetVersion() => _daliIoHandlers.First(x => x.IsEnabled).GetSerial();

    /// <inheritdoc />
    /// <summary>
    ///     Gets interface hardware version.
    /// </summary>
    public byte? GetHardwareVersion() => _daliIoHandlers.First(x => x.IsEnabled).GetShortAddress();

    /// <inheritdoc />
    /// <summary>
    ///     Identification commands. Stops any blinking in progress, then turns the lamp on and off to Identify the
    ///     one with the passed address.
    /// </summary>
    public void Blink(byte shortAddress)
    {
        // A blink already running is asked to stop and joined before a new one starts, so two
        // threads never drive lamps at the same time. The running thread checks the flag only
        // after a full on/off cycle, so this can wait up to about two seconds.
        if (_blinking)
        {
            // The stop flag is reset to false by the new thread body, which therefore has to start
            // only after Join returns.
            _stopBlinking = true;
            _blinkThread.Join();
        }

        // The lambda captures shortAddress by value, so each started thread blinks the address it
        // was given even if Blink is called again for another lamp.
        var blink = new ThreadStart(() => BlinkingThreadBody(shortAddress));

        _blinkThread = new Thread(blink);
        _blinkThread.Start();
    }

    /// <inheritdoc />
    /// <summary>
    ///     Removes device from groupNumber[as defined by DALI].
    /// </summary>
    public CommunicationData RemoveFromGroup(byte shortAddress, int groupNumber)
    {
        // Only addresses 0 to 63 are accepted. The broadcast value 255 and other values above 63
        // are rejected before anything is sent.
        if (shortAddress > 63)
            throw new ArgumentOutOfRangeException(nameof(shortAddress), DaliResources.LocalizedMessageFour);
        // The group is checked before the command id is computed, so only ids 112 to 127 can be
        // sent.
        if (groupNumber < 0 || groupNumber > 15)
            throw new ArgumentOutOfRangeException(nameof(groupNumber),
                DaliResources.LocalizedMessageThree);
        var data = RemoveFromGroupCmdId(groupNumber);
        return CommandSend(shortAddress, data, 0);
    }

    /// <inheritdoc />
    /// <summary>
    ///     Puts device on shortAddress into groupNumber.
    /// </summary>
    public CommunicationData AddToGroup(byte shortAddress, int groupNumber)
    {
        // The same address range rule applies here as in RemoveFromGroup.
        if (shortAddress > 63)
            throw new ArgumentOutOfRangeException(nameof(shortAddress), DaliResources.LocalizedMessageFour);
        // Values outside 0 to 15 would produce ids beyond the add-to-group range, so they are
        // rejected here.
        if (groupNumber < 0 || groupNumber > 15)
            throw new ArgumentOutOfRangeException(nameof(groupNumber),
                DaliResources.LocalizedMessageThree);

        var data = AddToGroupCmdId(groupNumber);

        return CommandSend(shortAddress, data, 0);
    }

    /// <inheritdoc />
    /// <summary>
    ///     Sets interface glitch filter.
    /// </summary>
    public void SetGlitchFilter(bool enabled) =>
        _daliIoHandlers.First(x => x.IsEnabled).SetSniffing(enabled);

    /// <inheritdoc />
    /// <summary>
    ///     Checks if at least one USB interface is detected.
    /// </summary>
    public bool IsUsbInterfaceDetected()
    {
        // This returns true as soon as any handler passes its connection test, and returns false
        // when none do. With no handlers at all it returns false.
        foreach (var daliInterface in _daliIoHandlers)
            if (daliInterface.TestConnection())
                return true;

        return false;
    }

    /// <summary>
    ///     Maps the group number to the according command id.
    /// </summary>
    private static int AddToGroupCmdId(int groupNumber)
    {
        // The add-to-group command ids form a consecutive run, one per group. For example, group 0
        // maps to 96 and group 15 maps to 111.
        return ADD_TO_GROUP_0_CMD + groupNumber;
    }

    /// <summary>
    ///     Maps the group number to the according command id.
    /// </summary>
    private static int RemoveFromGroupCmdId(int groupNumber)
    {
        // The remove-from-group ids likewise run from 112 for group 0 to 127 for group 15.
        return REMOVE_FROM_GROUP_0_CMD + groupNumber;
    }

    /// <summary>
    ///     Runnable for blinking thread.
    /// </summary>
    private void BlinkingThreadBody(byte shortAddress)
    {
        // This flag is set inside the new thread, not in Blink, so a second Blink call made just
        // after Start may still see false and skip the stop and join.
        _blinking = true;
        const int milisecond = 1000;
        const int blinkCount = 5;
        _stopBlinking = false;

        // The level is read first so that the lamp can be put back to the brightness it had before
        // identification.
        var data = CommandSend(shortAddress, QUERY_ACTUAL_LEVEL, 0);
        // Only the first returned byte is used as the level, so the query response is expected to
        // carry at least one data byte.
        var originalLevel = data.Data[0];

        // This gives at most five on/off cycles of two seconds each, about ten seconds in all. A
        // stop request ends the loop only after the current cycle.
        for (var i = 0; i < blinkCount; i++)
        {
            CommandSend(shortAddress, MAX_LEVEL_COMMAND, 0);
            Thread.Sleep(milisecond);
            CommandSend(shortAddress, MIN_LEVEL_COMMAND, 0);
            Thread.Sleep(milisecond);

            if (_stopBlinking)
                break;
        }

        // The saved level is restored both after a normal run and after a stop request, so the
        // lamp does not stay at maximum or minimum.
        CommandSend(shortAddress, DIRECT_ARC_POWER_CONTROL, originalLevel);

        // This is cleared only after the restore command, so a later Blink still waits for the
        // restore to finish.
        _blinking = false;
    }

    /// <summary>
    ///     Handle discover event that was triggered by some of the discovery interface.
    /// </summary>
    private void OnDiscover(object sender, DiscoverEventArgs args)
    {
        // The event is re-raised with this service as the sender, so subscribers see the service
        // rather than the inner component.
        OnDiscoverEvent?.Invoke(this, args);
    }

    /// <summary>
    ///     Handle commissioning event that was triggered by some of the discovery interface.
    /// </summary>
    private void OnCommissioning(object sender, DiscoverEventArgs args)
    {
        // As with discovery, the commissioning event is relayed with this service as the sender.
        OnCommissioningEvent?.Invoke(this, args);
    }

    /// <summary>
    ///     Handles signalling to the MainManager that some logging data has been received/sent and should be displayed to the
    ///     user.
    /// </summary>
    private void OnLoggingValueReceived(object sender, LoggingEventArgs e)
    {
        // The logging event is relayed with this service as the sender. Nothing happens when no
        // subscriber is attached.
        OnLoggingEvent?.Invoke(this, e);
    }

    /// <summary>
    /// Sniffing data is relayed with this service as the sender. Nothing happens when no subscriber
    /// is attached.
    /// </summary>
    private void OnSniffingReceived(object sender, SniffingEventArgs e)
    {
        OnSniffingDataEvent?.Invoke(this, e);
    }
}
