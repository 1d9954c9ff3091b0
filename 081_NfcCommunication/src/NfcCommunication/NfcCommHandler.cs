/*
 * Exposes NFC tag access through the communication-layer interfaces: it builds reader settings,
 * selects and connects a reader, runs tag initialization and finalization, forwards discovery and
 * reads node identity properties. The Settings getter detects readers again on each call and
 * refills _readers; the setter then picks _selectedReader from that list, and Connect,
 * GetConnectionStatus and GetApplicationUniqueId depend on that choice. Reads and writes go
 * through the memory manager. Each finished message is queued and then announced by
 * MessageReceivedEvent, so a subscriber takes it with GetLastMessage. Initialization polls the
 * adapter until a memory-bank layout is read, the timeout passes or AbortInitialization sets the
 * shared cancellation flag.
 */
using CommLayerInterface;
using DatabaseHandler;
using DeviceLayerInterface.Hardware;
using NetworkLayout;
using NfcCommunication.NfcInterop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Utility;
using Utility.IO;
using CancellationToken = Utility.Types.CancellationToken;

namespace NfcCommunication
{
  /// <summary>
  /// Completion is reported mostly through events rather than return values: initialization,
  /// finalization, discovery, identify and property reading each end by raising their own event.
  /// </summary>
  internal class NfcCommHandler : ICommHandler, IDisposable, ICommInitialization, IDirtyBytes, IDiscover, INodeProperties
  {
    /// <summary>
    /// Upper bound for the polling loop in InitializeCommunication, compared against the elapsed
    /// time's seconds component.
    /// </summary>
    private const int DISCOVER_TIMEOUT_IN_SEC = 20;
    /// <summary>
    /// Time budget for repeating one Send while the result stays COMM_SIO_ERROR; any other result
    /// ends the loop at once.
    /// </summary>
    private const int MAX_RETRY_TIMEOUT_IN_MS = 200;
    private readonly IMemoryBanksDatabaseHandler _memoryBanksDatabaseHandler;
    private readonly NfcAdapter _adapter;
    private readonly DiscoverService _discover;
    private readonly INfcMemoryManager _memoryManager;
    /// <summary>
    /// Passed to reader detection on every Settings read to limit which readers are listed.
    /// </summary>
    private readonly bool _useSupportedReadersOnly;
    /// <summary>
    /// Holds finished messages from Send until GetLastMessage dequeues them in FIFO order.
    /// </summary>
    private readonly Queue<CommunicationMessage> _messageQueue;
    /// <summary>
    /// Shared flag that InitializeCommunication resets at its start and AbortInitialization sets;
    /// the polling loop checks it on every pass.
    /// </summary>
    private readonly CancellationToken _cancellationToken;
    /// <summary>
    /// Refilled by each GetSettings call and searched by ChangeSettings, so the selection matches
    /// the most recent detection.
    /// </summary>
    private List<NfcReader> _readers;
    /// <summary>
    /// Null means no reader is chosen; Connect then reports NOT_CONNECTED without touching the
    /// adapter.
    /// </summary>
    private NfcReader _selectedReader;
    private const ushort MB_CONTROLS_PRODUCT_IDENTIFICATION = 25655;
    private const byte MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MAJOR_VERSION = 1;
    private const byte MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MINOR_VERSION = 56;
    private const ushort MB_PRODUCT_IDENTIFICATION_MAC_ADDRESS = 13824;
    private const byte MAC_ADDRESS_ADDRESS = 4;
    private const byte MAC_ADDRESS_LENGTH = 8;

    /// <summary>
    /// Four events get empty handlers here so they are never null. The other events are
    /// null-checked before they are raised. Subscribing to the discover service here means
    /// DiscoveryDone and IdentifyDone are forwarded until Dispose removes the handlers.
    /// </summary>
    internal NfcCommHandler(IMemoryBanksDatabaseHandler memoryBanksDatabaseHandler, NfcAdapter adapter, DiscoverService discover, INfcMemoryManager memoryManager, bool useSupportedReadersOnly, CancellationToken cancellationToken, NfcReader selectedReader = null)
    {
      this._messageQueue = new Queue<CommunicationMessage>();
      this.LogMessageEvent = (sender, args) => { };
      this.UpdateProgress = (sender, args) => { };
      this.DiscoverStatusEvent = (sender, args) => { };
      this.IdentifyStatusEvent = (sender, args) => { };
      this._memoryBanksDatabaseHandler = memoryBanksDatabaseHandler;
      if (selectedReader != null)
        this._selectedReader = selectedReader;
      this._adapter = adapter;
      this._discover = discover;
      this._useSupportedReadersOnly = useSupportedReadersOnly;
      this.SniffingAvailable = false;
      this._cancellationToken = cancellationToken;
      this.RegisterEvents();
      this._memoryManager = memoryManager;
    }

    public event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;

    public event EventHandler<LogEventArgs> LogMessageEvent;

    public event EventHandler MessageReceivedEvent;

    public event EventHandler<StringEventArgs> UpdateProgress;

    public event EventHandler<StatusEventArgs> CommInitializationDone;

    public event EventHandler<StatusEventArgs> CommFinalizationDone;

    public CommunicationSetting Settings
    {
      get
      {
        return this.GetSettings();
      }
      set
      {
        this.ChangeSettings(value);
      }
    }

    public bool SniffingAvailable { get; }

    public bool AbortInitializationSupported
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Tries three vendor/product id pairs in order and returns true at the first one whose
    /// UsbDetector reports a connection; false only when none is connected.
    /// </summary>
    public bool IsUsbInterfaceDetected()
    {
      List<ushort[]> usbIds = new List<ushort[]>()
      {
        new ushort[2]{ (ushort) ResourceLoader.GetInt(24), (ushort) ResourceLoader.GetInt(25) },
        new ushort[2]{ (ushort) ResourceLoader.GetInt(26), 2 },
        new ushort[2]{ (ushort) ResourceLoader.GetInt(26), (ushort) ResourceLoader.GetInt(1) }
      };
      foreach (ushort[] vendorAndProductId in usbIds)
      {
        UsbDetector usbDetector = new UsbDetector(vendorAndProductId[0], vendorAndProductId[1]);
        if (usbDetector.IsConnected())
          return true;
      }
      return false;
    }

    /// <summary>
    /// Flattens the interface list from Settings into one port array, so each call triggers a new
    /// reader detection.
    /// </summary>
    public ItemValue[] GetConnectedPorts()
    {
      ItemValue[] interfaces = this.Settings.Groups[0].Values[0].Items;
      ItemValue[] ports = new ItemValue[0];
      for (int index = 0; index < interfaces.Length; ++index)
      {
        ItemValue itemValue = interfaces[index];
        // An interface without sub-items counts as its own port. Otherwise the ports are the items
        // of its single sub-item. GetSettings adds at least one reader id there, so that list is
        // not null for settings it builds.
        ItemValue[] interfacePorts = itemValue.Items == null ? new ItemValue[1]{ itemValue } : itemValue.Items[0].Items;
        ports = ports.Concat<ItemValue>(interfacePorts).ToArray<ItemValue>();
      }
      return ports;
    }

    /// <summary>
    /// The interface name must match an interface entry; an empty or null port then counts as
    /// found. Settings is read twice here, once directly and once through GetConnectedPorts, so
    /// detection runs twice.
    /// </summary>
    public bool FindSelectedPort(string selectedPort, string selectedInterface)
    {
      if (!this.Settings.Groups[0].Values[0].Items.Any<ItemValue>(itemValue => itemValue.Name.Equals(selectedInterface)))
        return false;
      if (string.IsNullOrEmpty(selectedPort))
        return true;
      return this.GetConnectedPorts().Any<ItemValue>(itemValue => itemValue.Name.Equals(selectedPort));
    }

    public ItemValue GetFirstConnectedInterface()
    {
      return this.Settings.Groups[0].Values[0].Items.FirstOrDefault<ItemValue>();
    }

    /// <summary>
    /// Returns null, not an exception, when no interface has ports.
    /// </summary>
    public ItemValue GetPortOfFirstConnectedInterface()
    {
      ItemValue[] connectedPorts = this.GetConnectedPorts();
      if (connectedPorts.Any<ItemValue>())
        return connectedPorts[0];
      return null;
    }

    public bool CanCommunicateWithNetworkNode(NetworkNode node)
    {
      return node != null;
    }

    public VirtualDeviceProperties GetVirtualDeviceProperties()
    {
      return new VirtualDeviceProperties(true, true, false, true, false, false);
    }

    /// <summary>
    /// Message result starts as COMM_SIO_ERROR so the retry loop runs at least once, and the loop
    /// keeps retrying only that error. An unsupported message type throws on its first pass.
    /// </summary>
    public void Send(CommunicationMessage message)
    {
      bool isSubBank = false;
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      message.Result = Result.COMM_SIO_ERROR;
      // For the plus memory-bank type the DC number is translated to the tag's numbering before
      // any access. It is tested first for a sub-bank: a non-zero byte at index 1 of its
      // big-endian form. For a two-byte DC such as 0x0102 that byte is 0x02, so isSubBank becomes
      // true.
      if (message.Node.MemorybankType == MemorybankType.NTAG_I2C_PLUS)
      {
        if (Conversion.ToBigEndianByteArray(message.DC)[1] != 0)
          isSubBank = true;
        message.DC = MemoryBankConverter.ConvertMemorybankNumber(message.DC, true, message.Node.SupportsSubMemoryBanks);
      }
      while (message.Result == Result.COMM_SIO_ERROR && stopwatch.ElapsedMilliseconds < MAX_RETRY_TIMEOUT_IN_MS)
      {
        if (message.Type == MessageType.READ)
        {
          CommunicationResult result = this._memoryManager.ReadMemoryBank(message.Node, message.DC, message.Addr, message.NrOfBytes);
          message.Data = result.Data;
          message.Result = MemoryBankIo.ConvertResult(result.Result);
        }
        else
        {
          if (message.Type != MessageType.WRITE)
            throw new NotImplementedException("NotSupportedMessage");
          CommunicationResult communicationResult = this._memoryManager.WriteMemoryBank(message.Node, message.DC, message.Addr, message.Data);
          message.Result = MemoryBankIo.ConvertResult(communicationResult.Result);
        }
      }
      // If isSubBank is false, an NTAG_I2C_PLUS message keeps the converted DC value after Send
      // returns.
      if (isSubBank)
        message.DC = MemoryBankConverter.ConvertMemorybankNumber(message.DC, false, message.Node.SupportsSubMemoryBanks);
      // The message is queued before the event is raised, so a handler that calls GetLastMessage
      // finds it already present.
      message.TimeStamp = DateTime.Now;
      this._messageQueue.Enqueue(message);
      this.OnMessageReceived();
    }

    /// <summary>
    /// Queue.Dequeue throws InvalidOperationException when no message is waiting, so calls should
    /// match the number of MessageReceivedEvent raises.
    /// </summary>
    public CommunicationMessage GetLastMessage()
    {
      return this._messageQueue.Dequeue();
    }

    public Commands GetCommands()
    {
      return new Commands();
    }

    public List<string> GetDeviceAddresses()
    {
      return new List<string>();
    }

    /// <summary>
    /// Returns null while no application runs. The debug alias is first replaced by the debug name,
    /// so it also gets the suffix in the next step. Any other name is returned unchanged.
    /// </summary>
    public string GetApplication()
    {
      if (!this._adapter.IsApplicationRunning())
        return null;
      string application = this._adapter.GetApplicationName();
      if (application == Strings.OemDebugApplicationAlias)
        application = Strings.OemDebugApplication;
      if (application == Strings.OemApplication || application == Strings.SearchModeApplication || application == Strings.OemDebugApplication)
        application += Strings.ApplicationSuffix;
      return application;
    }

    /// <summary>
    /// Non-null only when both an application runs and a reader is selected.
    /// </summary>
    public string GetApplicationUniqueId()
    {
      if (this._adapter.IsApplicationRunning() && this._selectedReader != null)
        return this._selectedReader.UniqueId;
      return null;
    }

    public string GetVersion()
    {
      return this._adapter.GetVersion();
    }

    public byte? GetHardwareVersion()
    {
      return this._adapter.GetHardwareVersion();
    }

    public void ShowSettingsWindow()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// ConnectionStatusChanged is raised on every path, including when no reader is selected, and
    /// the status it carries comes from a fresh GetConnectionStatus query.
    /// </summary>
    public InterfaceConnectionStatus Connect()
    {
      NfcResult nfcResult = NfcResult.NoReaderFound;
      if (this._selectedReader != null)
      {
        this._adapter.ConnectToReader(this._selectedReader);
        nfcResult = this._adapter.Connect();
      }
      this.OnConnectionChanged();
      if (nfcResult == NfcResult.Success)
        return InterfaceConnectionStatus.CONNECTED;
      // Any adapter result other than Success or ConnectionFailed, such as NoReaderFound, maps to
      // NOT_CONNECTED.
      if (nfcResult == NfcResult.ConnectionFailed)
        return InterfaceConnectionStatus.CONNECTION_FAILED;
      return InterfaceConnectionStatus.NOT_CONNECTED;
    }

    public bool Disconnect()
    {
      bool disconnected = this._adapter.Disconnect();
      this.OnConnectionChanged();
      return disconnected;
    }

    public void AbortCommunication(bool abort)
    {
    }

    /// <summary>
    /// Connection state comes from whether the adapter reports a running application, not from the
    /// last Connect result. Without a selected reader the application and id are empty strings
    /// rather than null.
    /// </summary>
    public ConnectionStatus GetConnectionStatus()
    {
      if (this._selectedReader != null)
        return new ConnectionStatus(this._adapter.IsApplicationRunning() ? InterfaceConnectionStatus.CONNECTED : InterfaceConnectionStatus.NOT_CONNECTED, this.GetApplication(), this._selectedReader.UniqueId);
      return new ConnectionStatus(this._adapter.IsApplicationRunning() ? InterfaceConnectionStatus.CONNECTED : InterfaceConnectionStatus.NOT_CONNECTED, string.Empty, string.Empty);
    }

    /// <summary>
    /// Only the discover-service handlers are removed here.
    /// </summary>
    public void Dispose()
    {
      this.UnregisterEvents();
    }

    /// <summary>
    /// The reset header and text are always filled in; the caller should show them only when this
    /// returns true, meaning the open application is not yet running on the tag.
    /// </summary>
    public bool InitializationRequiresUserAction(NetworkNode node, out string header, out string text)
    {
      header = Strings.ResetTagHeader;
      text = Strings.ResetTagText;
      return !this._adapter.IsOpenApplication();
    }

    public bool InitializationRequired(NetworkNode node)
    {
      return true;
    }

    /// <summary>
    /// Without a reader present, failure is reported at once and neither the polling loop nor the
    /// memory manager's initialization runs.
    /// </summary>
    public void InitializeCommunication(NetworkNode node, ReadWriteStatus status)
    {
      if (!this._adapter.IsReaderPresent())
      {
        this.InitializeDone(node, new StatusEventArgs(false, false), status);
        return;
      }
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      // Cleared here so that an abort left over from an earlier initialization does not end this
      // one before it starts.
      this._cancellationToken.IsCancellationRequested = false;
      bool layoutRead = false;
      // Each pass needs a successful connect, the open application and a readable layout; any of
      // these missing means another pass after a 1 ms pause.
      while (stopwatch.Elapsed.Seconds <= DISCOVER_TIMEOUT_IN_SEC && !this._cancellationToken.IsCancellationRequested)
      {
        if (this._adapter.Connect() == NfcResult.Success && this._adapter.IsOpenApplication())
        {
          int? memoryBankLayout = this._memoryManager.ReadMemoryBankLayout();
          layoutRead = memoryBankLayout.HasValue;
          if (layoutRead)
          {
            // The layout value decides the node's shape: value 1 gives the non-plus memory-bank
            // type and any other value the plus type. Sub-banks are supported when the value
            // reaches the resource threshold. Send later uses both properties to convert DC
            // numbers.
            node.SupportsSubMemoryBanks = memoryBankLayout.Value >= ResourceLoader.GetInt(8);
            node.MemorybankType = memoryBankLayout.Value == 1 ? MemorybankType.NTAG_I2C : MemorybankType.NTAG_I2C_PLUS;
            break;
          }
        }
        Thread.Sleep(1);
      }
      stopwatch.Stop();
      // Runs after the loop whether or not a layout was read, including after a timeout or abort.
      this._memoryManager.InitializeCommunication();
      StatusEventArgs eventArgs = new StatusEventArgs(layoutRead, this._cancellationToken.IsCancellationRequested);
      List<ushort> writableDirtyBytes;
      // Only a successful read-mode initialization checks the dirty bytes. If they fail
      // validation, the result is replaced by a FAILED status that carries the writable dirty-byte
      // list.
      if (layoutRead && status.Equals(ReadWriteStatus.READ) && !this._memoryManager.ValidateMultiOneDirtyBytes(node, out writableDirtyBytes))
        eventArgs = new InitializeFinalizeStatusEventArgs(StatusResultValue.FAILED, writableDirtyBytes, false);
      this.InitializeDone(node, eventArgs, status);
    }

    /// <summary>
    /// Success requires writing the dirty bits, then clearing them on the node and validating the
    /// dirty bytes. If the first write fails, the later steps are skipped and a plain failed status
    /// is reported.
    /// </summary>
    public void FinalizeCommunication(NetworkNode node)
    {
      CommunicationResult dirtyBits = this._memoryManager.WriteDirtyBits();
      ResultValue result = dirtyBits.Result;
      StatusEventArgs eventArgs = new StatusEventArgs(result.Equals(ResultValue.SUCCESS), false);
      if (dirtyBits.Result == ResultValue.SUCCESS)
      {
        CommunicationResult communicationResult = this._memoryManager.UnsetMultiOneDirtyBits(node);
        List<ushort> dirtyBytesList;
        bool dirtyBytesValid = this._memoryManager.ValidateMultiOneDirtyBytes(node, out dirtyBytesList);
        result = communicationResult.Result;
        // Both the clear result and the validation must succeed; the dirty-byte list is passed on
        // either way.
        eventArgs = new InitializeFinalizeStatusEventArgs(result == ResultValue.SUCCESS & dirtyBytesValid ? StatusResultValue.SUCCESS : StatusResultValue.FAILED, dirtyBytesList, false);
      }
      this.FinalizeDone(eventArgs);
    }

    /// <summary>
    /// Only sets the flag; InitializeCommunication notices it at its next loop check and reports
    /// the cancellation in its status.
    /// </summary>
    public void AbortInitialization()
    {
      this._cancellationToken.IsCancellationRequested = true;
    }

    /// <summary>
    /// Builds a settings object holding one interface, ready to pass to the Settings setter.
    /// ChangeSettings then reads the chosen interface from ChosenValue and the chosen port from the
    /// sub-item's ChosenValue. An unknown interface name gives a settings object with no groups,
    /// which the setter ignores.
    /// </summary>
    public CommunicationSetting ChangeInterfaceAndPortInSettings(string interfaceStr, string port)
    {
      ItemValue interfaceSetting = null;
      // break leaves only the inner loop, so when several values hold the same name the last match
      // is kept.
      foreach (ItemValue value in this.Settings.Groups[0].Values)
      {
        foreach (ItemValue item in value.XmlItems)
        {
          if (item.Name == interfaceStr)
          {
            interfaceSetting = item;
            break;
          }
        }
      }
      CommunicationSetting communicationSetting = new CommunicationSetting();
      if (interfaceSetting == null)
        return communicationSetting;
      ItemValue interfaceValue = new ItemValue()
      {
        ItemType = SettingsType.COMBOBOX,
        Name = ResourceStrings.LookupString(34569),
        Value = ResourceStrings.LookupString(34582),
        ChosenValue = interfaceSetting,
        Items = new ItemValue[1]{ interfaceSetting }
      };
      // Choices are filled in only when the interface has exactly one sub-item. One port is taken
      // as is; with several, the port is matched by name. With no name match, the sub-item has no
      // chosen port and ChangeSettings falls back to matching by reader name.
      if (interfaceSetting.Items != null && interfaceSetting.Items.Length == 1)
      {
        interfaceSetting.ChosenValue = interfaceSetting.Items[0];
        if (interfaceSetting.ChosenValue.Items != null)
        {
          if (interfaceSetting.ChosenValue.Items.Length == 1)
          {
            interfaceSetting.ChosenValue.ChosenValue = interfaceSetting.ChosenValue.Items[0];
          }
          else if (interfaceSetting.ChosenValue.Items.Length > 1)
          {
            foreach (ItemValue portValue in interfaceSetting.ChosenValue.Items)
            {
              if (portValue.Name == port)
              {
                interfaceSetting.ChosenValue.ChosenValue = portValue;
                break;
              }
            }
          }
        }
      }
      communicationSetting.Groups = new SettingsGroup[1]
      {
        new SettingsGroup()
        {
          Name = "PCSC_MODE",
          Values = new ItemValue[1]{ interfaceValue }
        }
      };
      return communicationSetting;
    }

    /// <summary>
    /// Writable banks are saved before the dirty bits are set, so the memory manager has the list
    /// when it marks banks.
    /// </summary>
    public Result SetMemorybanksToWrite(NetworkNode node, List<ushort> memorybankIds, List<ushort> writableMemoryBanks)
    {
      this._memoryManager.SaveWritableMemoryBanks(writableMemoryBanks);
      CommunicationResult communicationResult = this._memoryManager.SetMultiOneDirtyBits(node, memorybankIds);
      return MemoryBankIo.ConvertResult(communicationResult.Result);
    }

    public bool DirtyBytesSupported()
    {
      return true;
    }

    /// <summary>
    /// On success CommInitializationDone is deferred until the memory manager finishes reading
    /// capabilities. On failure it is raised directly with the failure status.
    /// </summary>
    private void InitializeDone(NetworkNode node, StatusEventArgs eventArgs, ReadWriteStatus status)
    {
      if (eventArgs.Result)
      {
        // Removed first, so each successful initialization raises CommInitializationDone once.
        this._memoryManager.ReadOwpCapabilitiesDone -= new EventHandler<StatusEventArgs>(this.OnConnectionInit);
        this._memoryManager.ReadOwpCapabilitiesDone += new EventHandler<StatusEventArgs>(this.OnConnectionInit);
        this._memoryManager.ReadOwpCapabilities(node, status);
      }
      else
        this.OnConnectionInit(this, eventArgs);
    }

    /// <summary>
    /// Raised both for the memory manager's capability result and for early failures, with this
    /// handler as sender either way.
    /// </summary>
    private void OnConnectionInit(object sender, StatusEventArgs eventArgs)
    {
      if (this.CommInitializationDone == null)
        return;
      this.CommInitializationDone(this, eventArgs);
    }

    private void FinalizeDone(StatusEventArgs eventArgs)
    {
      if (this.CommFinalizationDone == null)
        return;
      this.CommFinalizationDone(this, eventArgs);
    }

    private void RegisterEvents()
    {
      this._discover.DiscoveryDone += new EventHandler(this.OnDiscover);
      this._discover.IdentifyDone += new EventHandler(this.OnIdentify);
    }

    private void UnregisterEvents()
    {
      this._discover.DiscoveryDone -= new EventHandler(this.OnDiscover);
      this._discover.IdentifyDone -= new EventHandler(this.OnIdentify);
    }

    private void OnMessageReceived()
    {
      if (this.MessageReceivedEvent == null)
        return;
      this.MessageReceivedEvent(this, new EventArgs());
    }

    private void OnConnectionChanged()
    {
      if (this.ConnectionStatusChanged == null)
        return;
      this.ConnectionStatusChanged(this, new ConnectionEventArgs(this.GetConnectionStatus().InterfaceConnectionStatus));
    }

    /// <summary>
    /// A settings object with no groups keeps the current reader. Otherwise the selection is
    /// cleared first, so any later return or missing match leaves no reader selected. _readers must
    /// already have been filled by a Settings read.
    /// </summary>
    private void ChangeSettings(CommunicationSetting settings)
    {
      if (!settings.Groups.Any<SettingsGroup>())
        return;
      this._selectedReader = null;
      if (settings.Groups[0].Values[0].ChosenValue == null)
        return;
      // Value "1" marks the single-entry reader type built in GetSettings, and the first detected
      // reader of that type is chosen.
      if (settings.Groups[0].Values[0].ChosenValue.Value == 1.ToString(CultureInfo.InvariantCulture))
      {
        this._selectedReader = this._readers.FirstOrDefault<NfcReader>(x => x.Type == NfcReader.ReaderType.CR95HF);
        return;
      }
      // With a chosen port the reader is matched by unique id, otherwise by reader name. For
      // example, if the chosen port's value equals a reader's UniqueId, that reader is selected
      // even when several readers share one name.
      if (settings.Groups[0].Values[0].ChosenValue.Value == NfcMessageStrings.ZentevikLCN9610HardwareName || (settings.Groups[0].Values[0].ChosenValue.Value == NfcMessageStrings.ZentevikLCN9620HardwareName || settings.Groups[0].Values[0].ChosenValue.Value == NfcMessageStrings.ZentevikLCN9630HardwareName))
      {
        if (settings.Groups[0].Values[0].ChosenValue.Items[0].ChosenValue != null)
          this._selectedReader = this._readers.FirstOrDefault<NfcReader>(x => x.UniqueId.ToString(CultureInfo.InvariantCulture) == settings.Groups[0].Values[0].ChosenValue.Items[0].ChosenValue.Value);
        else
          this._selectedReader = this._readers.FirstOrDefault<NfcReader>(x => x.ReaderName == settings.Groups[0].Values[0].ChosenValue.Value);
      }
      else
      {
        // Outside the named hardware, an empty interface value leaves no reader selected.
        if (string.IsNullOrEmpty(settings.Groups[0].Values[0].ChosenValue.Value))
          return;
        if (settings.Groups[0].Values[0].ChosenValue.Items[0].ChosenValue != null)
          this._selectedReader = this._readers.FirstOrDefault<NfcReader>(x => x.UniqueId.ToString(CultureInfo.InvariantCulture) == settings.Groups[0].Values[0].ChosenValue.Items[0].ChosenValue.Value);
        else
          this._selectedReader = this._readers.FirstOrDefault<NfcReader>(x => x.ReaderName == settings.Groups[0].Values[0].ChosenValue.Value);
      }
    }

    /// <summary>
    /// Builds one group named PCSC_MODE holding one connection value whose items are the
    /// interfaces. The single-entry type becomes one item with Value "1" and no sub-items. The
    /// other type gets one item per distinct reader name, each with one sub-item listing the unique
    /// ids.
    /// </summary>
    private CommunicationSetting GetSettings()
    {
      CommunicationSetting communicationSetting = new CommunicationSetting();
      List<ItemValue> interfaceValues = new List<ItemValue>();
      // Detection runs on each Settings read and replaces the reader list that ChangeSettings
      // searches.
      this._readers = NfcReaderDetection.GetConnectedReaders(this._useSupportedReadersOnly);
      if (this._readers.Any<NfcReader>(x => x.Type == NfcReader.ReaderType.CR95HF))
      {
        ItemValue itemValue = new ItemValue()
        {
          ItemType = SettingsType.COMBOBOX,
          Name = NfcMessageStrings.CR95HF,
          Value = 1.ToString(CultureInfo.InvariantCulture),
          ChosenValue = null
        };
        interfaceValues.Add(itemValue);
      }
      if (this._readers.Any<NfcReader>(x => x.Type == NfcReader.ReaderType.ZENTEVIK_LCN9600))
      {
        foreach (NfcReader reader in this._readers.Where<NfcReader>(x => x.Type == NfcReader.ReaderType.ZENTEVIK_LCN9600))
        {
          ItemValue readerValue = new ItemValue()
          {
            Name = reader.UniqueId,
            Value = reader.UniqueId
          };
          // The interface entry is created only for the first reader with a given name. For
          // example, two readers named the same with ids A and B give one interface whose sub-item
          // lists A then B.
          if (interfaceValues.All<ItemValue>(item => item.Name != reader.ReaderName))
          {
            ItemValue interfaceValue = new ItemValue()
            {
              ItemType = SettingsType.COMBOBOX,
              Name = reader.ReaderName,
              Value = reader.ReaderName,
              ChosenValue = null
            };
            interfaceValue.Items = new ItemValue[1]
            {
              new ItemValue()
              {
                ItemType = SettingsType.COMBOBOX,
                Name = ResourceStrings.LookupString(34615),
                Value = string.Empty
              }
            };
            interfaceValues.Add(interfaceValue);
          }
          // The array is rebuilt with the new id appended because the array has a fixed length.
          ItemValue portValue = interfaceValues.First<ItemValue>(item => item.Name == reader.ReaderName).Items.First<ItemValue>();
          List<ItemValue> itemValueList = portValue.Items != null ? portValue.Items.ToList<ItemValue>() : new List<ItemValue>();
          itemValueList.Add(readerValue);
          portValue.Items = itemValueList.ToArray();
        }
      }
      ItemValue connectionValue = new ItemValue()
      {
        Name = ResourceStrings.LookupString(34569),
        ItemType = SettingsType.COMBOBOX,
        Value = ResourceStrings.LookupString(34582),
        Items = interfaceValues.ToArray()
      };
      communicationSetting.Groups = new SettingsGroup[1]
      {
        new SettingsGroup()
        {
          Name = "PCSC_MODE",
          Values = new ItemValue[1]{ connectionValue }
        }
      };
      return communicationSetting;
    }

    public event EventHandler<DiscoverResultEventArgs> DiscoveryDone;

    public event EventHandler<DiscoverStatusEventArgs> DiscoverStatusEvent;

    public event EventHandler<IdentifyResultEventArgs> IdentifyDone;

    public event EventHandler<IdentifyStatusEventArgs> IdentifyStatusEvent;

    public bool AbortDiscover()
    {
      return false;
    }

    public bool AbortIdentify()
    {
      return false;
    }

    public bool AbortSupported()
    {
      return true;
    }

    /// <summary>
    /// Results come back through the discover service's events, which the constructor subscribed to
    /// and which are re-raised as DiscoveryDone and IdentifyDone.
    /// </summary>
    public void Discover(NetworkNode rootNode)
    {
      this._discover.Discover(rootNode);
    }

    /// <summary>
    /// The root node is not passed on; the service identifies without it.
    /// </summary>
    public void Identify(NetworkNode rootNode)
    {
      this._discover.Identify();
    }

    /// <summary>
    /// Each completion from the discover service is reported as SUCCESS, since the forwarded
    /// EventArgs carry no status.
    /// </summary>
    private void OnDiscover(object sender, EventArgs e)
    {
      this.OnDiscoverDone();
    }

    private void OnDiscoverDone()
    {
      if (this.DiscoveryDone == null)
        return;
      this.DiscoveryDone(this, new DiscoverResultEventArgs(Status.SUCCESS));
    }

    private void OnIdentify(object sender, EventArgs e)
    {
      this.OnIdentifyDone();
    }

    private void OnIdentifyDone()
    {
      if (this.IdentifyDone == null)
        return;
      this.IdentifyDone(this, new IdentifyResultEventArgs(Status.SUCCESS));
    }

    public event EventHandler<EventArgs> NodePropertiesChanged;

    /// <summary>
    /// Nodes whose info is not NfcNodeInfo are skipped without raising an event. The code and
    /// firmware fields are cleared first, so any failed read leaves them null instead of stale.
    /// </summary>
    public void ReadNodeProperties(NetworkNode node)
    {
      NfcNodeInfo nodeInfo = node.NodeInfo as NfcNodeInfo;
      if (nodeInfo == null)
        return;
      nodeInfo.TwelveNumberedCode = null;
      nodeInfo.FirmwareRevision = new int?();
      byte majorVersion;
      byte minorVersion;
      CommunicationResult communicationResult = this._memoryManager.GetMemoryBankVersions(node, MB_CONTROLS_PRODUCT_IDENTIFICATION, out majorVersion, out minorVersion);
      if (communicationResult.Result == ResultValue.SUCCESS)
      {
        // An unsupported version reported by the tag is replaced by the initial version constants,
        // so the parameter lookups use a layout the database knows.
        if (!this._memoryBanksDatabaseHandler.CheckIfMemoryBankIsSupported(MB_CONTROLS_PRODUCT_IDENTIFICATION, majorVersion, minorVersion))
        {
          majorVersion = MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MAJOR_VERSION;
          minorVersion = MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MINOR_VERSION;
        }
        MemoryBanksDatabaseHandler.ParameterValues parameterValues = this._memoryBanksDatabaseHandler.GetParameterValues(MB_CONTROLS_PRODUCT_IDENTIFICATION, majorVersion, minorVersion, ResourceStrings.LookupString(34759));
        if (parameterValues != null)
        {
          // Convert.ToByte throws OverflowException for an offset or length above 255.
          communicationResult = this._memoryManager.ReadMemoryBank(node, MB_CONTROLS_PRODUCT_IDENTIFICATION, Convert.ToByte(parameterValues.Offset), Convert.ToByte(parameterValues.BytesToRead));
          if (communicationResult.Result == ResultValue.SUCCESS)
            nodeInfo.TwelveNumberedCode = communicationResult.Data;
        }
        parameterValues = this._memoryBanksDatabaseHandler.GetParameterValues(MB_CONTROLS_PRODUCT_IDENTIFICATION, majorVersion, minorVersion, ResourceStrings.LookupString(34754));
        if (parameterValues != null)
        {
          communicationResult = this._memoryManager.ReadMemoryBank(node, MB_CONTROLS_PRODUCT_IDENTIFICATION, Convert.ToByte(parameterValues.Offset), Convert.ToByte(parameterValues.BytesToRead));
          // The first two bytes form a big-endian number: bytes 0x01 and 0x02 give 0x0102, which
          // is 258.
          if (communicationResult.Result == ResultValue.SUCCESS)
            nodeInfo.FirmwareRevision = new int?(communicationResult.Data[0] << 8 | communicationResult.Data[1]);
        }
      }
      // A fixed address and length are read from the MAC bank. On success the bytes become a hex
      // string; otherwise the adapter's chip id is used, so DeviceIdentifier is always assigned
      // before the event is raised.
      communicationResult = this._memoryManager.ReadMemoryBank(node, MB_PRODUCT_IDENTIFICATION_MAC_ADDRESS, MAC_ADDRESS_ADDRESS, MAC_ADDRESS_LENGTH);
      nodeInfo.DeviceIdentifier = communicationResult.Result == ResultValue.SUCCESS ? Conversion.ParseByteArrayToHexString(communicationResult.Data) : this._adapter.GetChipId();
      this.OnPropertiesChanged();
    }

    public string GetUniqueChipId(NetworkNode node)
    {
      return this._adapter.GetChipId();
    }

    /// <summary>
    /// The exact runtime type is compared, so a subclass of DeviceNode returns false.
    /// </summary>
    public bool SupportsPropertyReading(NetworkNode node)
    {
      if (node.GetType() == typeof (DeviceNode))
        return true;
      return false;
    }

    private void OnPropertiesChanged()
    {
      if (this.NodePropertiesChanged == null)
        return;
      this.NodePropertiesChanged(this, new EventArgs());
    }
  }
}
