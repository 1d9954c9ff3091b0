using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayerInterface;
using DaliCommunicationModule;
using DaliCommunicationModule.LunaTone;
using IOLab.Dali;
using IOLab.DaliBuster2;
using IOLab.Generic;

/// <summary>
/// Drives one type of DALI interface through the vendor SDK. SelectedInterface is
/// "interface,port"; the service maps its calls onto these members: StartSniffing/StopSniffing
/// connect and disconnect, CheckStatus/ClearLog start and stop the sniffer, IsBusy/IsRunning tell
/// whether sniffing and bus power switching are offered, FindDevices/GetGroups commission devices.
/// </summary>
internal abstract class DaliInterfaceHandler : IDaliCommunicator
{
    private const byte BROADCAST_ADDRESS = 255;
    private const byte NO_SHORT_ADDRESS = 255;
    private const byte ALL_DEVICES = 0x00;
    private const byte DEVICES_WITHOUT_SHORT_ADDRESS = 0xFF;
    private const byte MAX_SHORT_ADDRESS = 63;
    private const uint MAX_RANDOM_ADDRESS = 0xFFFFFF;

    private readonly string _interfaceName;
    private readonly bool _canSniff;
    private readonly bool _canSwitchPower;
    private DaliBuster _interface;
    private bool _sniffing;

    protected DaliInterfaceHandler(string interfaceName, bool canSniff, bool canSwitchPower)
    {
        _interfaceName = interfaceName;
        _canSniff = canSniff;
        _canSwitchPower = canSwitchPower;
    }

    public event EventHandler<LoggingEventArgs> Logged;

    public event EventHandler<SniffingEventArgs> Sniffed;

    public event EventHandler<DiscoverEventArgs> Discovered;

    public bool IsConnected => _interface != null && _interface.IsOpen;

    public string SelectedInterface { get; set; }

    public bool IsBusy => _canSniff;

    public bool IsRunning => _canSwitchPower;

    public virtual bool IsEnabled => SelectedInterfaceName == _interfaceName;

    protected string SelectedInterfaceName => SelectedInterface?.Split(',')[0];

    private string SelectedPort => SelectedInterface?.Split(',').Skip(1).FirstOrDefault();

    /// <summary>
    /// The interface has no settings window to show.
    /// </summary>
    public void Refresh()
    {
    }

    public Dictionary<string, string> GetInterfaceInfo(string selectedInterface)
    {
        return PluggedInterfaces().ToDictionary(i => i.Port, i => i.Port);
    }

    public Dictionary<string, string> GetInterfaces()
    {
        return new Dictionary<string, string> { { _interfaceName, _interfaceName } };
    }

    public void StartSniffing()
    {
        StopSniffing();
        _interface = PluggedInterfaces().FirstOrDefault(i => i.Port == SelectedPort);
        _interface?.Open();
        // A sniffer that is on stays on across a connect.
        if (_sniffing && _interface != null)
            _interface.FrameMonitored += OnFrameMonitored;
        Log($"{_interfaceName} {SelectedPort} connected: {IsConnected}");
    }

    public void StopSniffing()
    {
        if (_interface != null)
            _interface.FrameMonitored -= OnFrameMonitored;
        _interface?.Close();
        _interface = null;
    }

    public DaliResults QueryCommand(byte shortAddress, IDaliObject cmd, ref byte data)
    {
        if (!IsConnected)
            return DaliResults.NoAnswer;
        var result = _interface.Send(shortAddress, cmd, data, out data);
        Log($"{cmd.Name} to {shortAddress}: {result} {data}");
        return result;
    }

    public DaliResults SendCommand(byte shortAddress, IDaliObject cmd, byte data)
    {
        return QueryCommand(shortAddress, cmd, ref data);
    }

    public bool CheckStatus()
    {
        if (!_canSniff)
            return false;
        if (!_sniffing && _interface != null)
            _interface.FrameMonitored += OnFrameMonitored;
        _sniffing = true;
        return true;
    }

    public void ClearLog()
    {
        if (_interface != null)
            _interface.FrameMonitored -= OnFrameMonitored;
        _sniffing = false;
    }

    public void SetAnalogOutput(bool on)
    {
        if (_canSwitchPower && IsConnected)
            _interface.BusPower = on;
    }

    public void SetSniffing(bool on)
    {
        if (IsConnected)
            _interface.GlitchFilter = on;
    }

    public string GetVersion() => _interface?.Application;

    public string GetDeviceName(int? id = null) => _interface?.Port;

    public string GetSerial() => _interface?.Version;

    public byte? GetShortAddress() => _interface?.HardwareVersion;

    /// <summary>
    /// Gives short addresses to all devices, or with keepShortAddress only to those without one,
    /// and returns the addresses given.
    /// </summary>
    public List<byte> FindDevices(bool keepShortAddress, bool automatic)
    {
        return Commission(keepShortAddress, MAX_SHORT_ADDRESS + 1);
    }

    /// <summary>
    /// Gives one device without a short address the lowest free one.
    /// </summary>
    public List<byte> GetGroups()
    {
        return Commission(true, 1);
    }

    public bool TestConnection()
    {
        return PluggedInterfaces().Any();
    }

    /// <summary>
    /// One row a command code of the bus adapter that the router sends (DaliUtils.Convert takes
    /// it), sorted by Cmd: a "Query" where the router sends it as a query, else a "Command".
    /// </summary>
    public Commands GetCommands()
    {
        var table = new DataTable();
        table.Columns.Add("Cmd", typeof(int));
        table.Columns.Add("CMD_ID", typeof(int));
        table.Columns.Add("CMD_NAME", typeof(string));
        table.Columns.Add("CMD_TYPE", typeof(string));
        foreach (LunaToneDaliCommands command in Enum.GetValues(typeof(LunaToneDaliCommands)))
        {
            var cmd = DaliUtils.Convert((int)command);
            if (cmd != null)
                table.Rows.Add((int)command, (int)command, command.ToString(), cmd.Query ? "Query" : "Command");
        }
        return new DaliCommands(table);
    }

    private IEnumerable<DaliBuster> PluggedInterfaces()
    {
        return DaliBuster.Connected.Where(i => i.Kind == _interfaceName);
    }

    /// <summary>
    /// Random address search: the devices taking part pick random addresses, the lowest one is
    /// found by COMPARE, given the next free short address and withdrawn, until none is left.
    /// </summary>
    private List<byte> Commission(bool onlyWithoutShortAddress, int maxDevices)
    {
        var assigned = new List<byte>();
        if (!IsConnected)
            return assigned;

        var used = onlyWithoutShortAddress ? UsedShortAddresses() : new List<byte>();
        SendCommand(BROADCAST_ADDRESS, new Dali_INITIALISE(), onlyWithoutShortAddress ? DEVICES_WITHOUT_SHORT_ADDRESS : ALL_DEVICES);
        SendCommand(BROADCAST_ADDRESS, new Dali_RANDOMISE(), 0);
        byte next = 0;
        while (assigned.Count < maxDevices && FindLowestRandomAddress())
        {
            while (used.Contains(next))
                next++;
            if (next > MAX_SHORT_ADDRESS)
                break;
            SendCommand(BROADCAST_ADDRESS, new Dali_PROGRAM_SHORT_ADDRESS(), (byte)((next << 1) | 1));
            SendCommand(BROADCAST_ADDRESS, new Dali_WITHDRAW(), 0);
            assigned.Add(next);
            used.Add(next);
            Discovered?.Invoke(this, new DiscoverEventArgs(CommandStrings.ShortAddressSet, assigned.Count));
        }
        SendCommand(BROADCAST_ADDRESS, new Dali_TERMINATE(), 0);
        return assigned;
    }

    private List<byte> UsedShortAddresses()
    {
        var used = new List<byte>();
        for (byte address = 0; address <= MAX_SHORT_ADDRESS; address++)
        {
            byte answer = 0;
            if (QueryCommand(address, new Dali_QUERY_CONTROL_GEAR(), ref answer) != DaliResults.NoDataAvail)
                used.Add(address);
        }
        return used;
    }

    /// <summary>
    /// Leaves the search address at the lowest random address still taking part; false when no
    /// device answers.
    /// </summary>
    private bool FindLowestRandomAddress()
    {
        uint low = 0, high = MAX_RANDOM_ADDRESS;
        if (!Compare(high))
            return false;
        while (low < high)
        {
            var middle = (low + high) / 2;
            if (Compare(middle))
                high = middle;
            else
                low = middle + 1;
        }
        return Compare(low);
    }

    private bool Compare(uint searchAddress)
    {
        SendCommand(BROADCAST_ADDRESS, new Dali_SEARCHADDRH(), (byte)(searchAddress >> 16));
        SendCommand(BROADCAST_ADDRESS, new Dali_SEARCHADDRM(), (byte)(searchAddress >> 8));
        SendCommand(BROADCAST_ADDRESS, new Dali_SEARCHADDRL(), (byte)searchAddress);
        byte answer = 0;
        return QueryCommand(BROADCAST_ADDRESS, new Dali_COMPARE(), ref answer) != DaliResults.NoDataAvail;
    }

    private void OnFrameMonitored(object sender, DaliFrameEventArgs e)
    {
        Sniffed?.Invoke(this, new SniffingEventArgs
        {
            Data = BitConverter.ToString(e.Frame),
            ErrorCode = e.Frame.Length == 0 ? (int)DaliResults.Collision : 0,
            ErrorMessage = e.Frame.Length == 0 ? DaliResults.Collision.ToString() : string.Empty,
            TimeStamp = e.TimeStamp.ToString("HH:mm:ss.fff"),
            IsAnswer = e.IsAnswer.ToString(),
            FrameTimeStamp = e.TimeStamp.Ticks.ToString(),
            CommandId = e.CommandId.ToString(),
            CommandName = e.CommandName,
            CommandType = e.IsAnswer ? "Backward" : "Forward",
            CommandAddress = e.IsAnswer || e.Frame.Length == 0 ? string.Empty : e.Frame[0].ToString("X2")
        });
    }

    private void Log(string message)
    {
        Logged?.Invoke(this, new LoggingEventArgs { Message = message, TimeStamp = DateTime.Now });
    }
}
