/*
 * Turns generic CommunicationMessage requests into calls on the underlying _comm interface, maps
 * the results back onto the message, and queues each finished message for callers to collect. Send
 * is the main path: it resolves the target address, converts memory bank numbers for
 * sub-memorybank devices, dispatches by message type, maps the result, restores the bank number,
 * queues the message and raises MessageReceivedEvent, after which a listener dequeues it with
 * GetLastMessage. The other members cover connecting and disconnecting, interface information,
 * lookups at fixed positions in Settings, cancellation through the shared _cancellationToken, and
 * helpers that raise events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using DaliCommunicationModule;

namespace DaliCommunicationModule;

internal sealed partial class DaliCommLayer : ICommissioning, ICommunicationInterface, ICommHandler, IDisposable, ISniffer, ICommInitialization, IAddressing, IDaliDiscover, IDaliSettings, IGrouping, INodeProperties, IRevealing
{
  public void Send(CommunicationMessage message)
  {
    var myData = new CommunicationData();
    var convertBack = false;
    byte address = 0;

    // CommandSend messages are not tied to a node address, so for them address stays 0.
    if (message.Type != MessageType.CommandSend)
    {
      address = ((NetworkLayout.DaliAddress)message.Node.Address).Address;
    }

    var node = message.Node as NetworkLayout.DeviceNode;

    if (node != null && HasSpecificMemorybank(node))
    {
      // convertBack is set only when byte index 1 of the big-endian DC is nonzero; when it is
      // 0x00, the converted number stays in message.DC after the call.
      if (Utility.Conversion.ToBigEndianByteArray(message.DC)[1] != 0x00)
      {
        convertBack = true;
      }
      // The conversion runs before dispatch, so _comm always receives the converted bank number
      // for sub-memorybank devices.
      message.DC = CommLayerInterface.MemoryBankConverter.ConvertMemorybankNumber(message.DC, true, node.SupportsSubMemoryBanks);
    }

    switch (message.Type)
    {
      case MessageType.RDMessage:
        myData = _comm.Read(address, message.DC, message.Addr, message.NrOfBytes);
        message.Data = myData.Data;
        message.TimeStamp = DateTime.Now;
        break;
      case MessageType.WRMessage:
        myData = _comm.Write(address, message.DC, message.Addr, message.Data);
        message.TimeStamp = DateTime.Now;
        break;
      // Without a connection HandleSpecialCommand sends nothing, and the message fails.
      case MessageType.CommandSend:
        HandleSpecialCommand(message);
        myData = new CommunicationData
        {
          Result = _comm.IsConnected ? CommunicationResult.Success : CommunicationResult.Fail
        };
        break;
      default:
        // A null Data becomes a one-byte zero array, so the command is sent with 0 as its data
        // byte.
        byte[] data = message.Data ?? new byte[1];
        // Only the first byte of Cmd and of Data are sent.
        myData = _comm.CommandSend(address, message.Cmd[0], data[0]);
        message.Data = myData.Data;
        message.TimeStamp = DateTime.Now;
        break;
    }

    // Unimplemented, and any result not listed here, become Failure.
    switch (myData.Result)
    {
      case CommunicationResult.Success:
        message.Result = Result.Success;
        break;
      case CommunicationResult.NoDataAvail:
        message.Result = Result.NoDataAvail;
        break;
      case CommunicationResult.Collision:
        message.Result = Result.Collision;
        break;
      case CommunicationResult.Unimplemented:
      default:
        message.Result = Result.Failure;
        break;
    }
    if (convertBack)
    {
      message.DC = CommLayerInterface.MemoryBankConverter.ConvertMemorybankNumber(message.DC, false, message.Node.SupportsSubMemoryBanks);
    }

    // The message is queued before the event is raised, so a handler can already dequeue it with
    // GetLastMessage.
    EnqueueMessage(message);
    RaiseCompleted();
  }

  public Commands GetCommands()
  {
    return _comm.GetCommands();
  }

  public bool IsUsbInterfaceDetected()
  {
    return _comm.IsUsbInterfaceDetected();
  }

  public ItemValue[] GetConnectedPorts()
  {
    ItemValue[] ret = new ItemValue[0];
    // Walks a fixed path in Settings: an entry without children is added itself, otherwise the
    // children of its first child are added as ports.
    foreach (var device in Settings.Groups[0].Values[0].Items[0].Items[0].Items)
    {
      ret = ret.Concat(device.Items == null ? new[] { device } : device.Items[0].Items).ToArray();
    }
    // Same collection for the entries under Items[13], appended after those under Items[0].
    foreach (var iface in Settings.Groups[0].Values[0].Items[13].Items[0].Items)
    {
      if (iface.Items == null)
      {
        ret = ret.Concat(new[] { iface }).ToArray();
      }
      else
      {
        ret = ret.Concat(iface.Items[0].Items).ToArray();
      }
    }
    return ret;
  }

  /// <summary>
  /// selectedInterface is not consulted; the port name is matched only against the top-level
  /// entries of the two lists, not against their nested ports.
  /// </summary>
  public bool FindSelectedPort(string selectedPort, string selectedInterface)
  {
    if (Settings.Groups[0].Values[0].Items[0].Items[0].Items.Any(p => p.Name == selectedPort))
    {
      return true;
    }
    return Settings.Groups[0].Values[0].Items[13].Items[0].Items.Any(p => p.Name == selectedPort);
  }

  public ItemValue GetFirstConnectedInterface()
  {
    // Returns the first entry of Values[0].Items whether or not it is connected, or null when that
    // list is empty.
    foreach (var item in Settings.Groups[0].Values[0].Items)
    {
      return item;
    }
    return null;
  }

  public ItemValue GetPortOfFirstConnectedInterface()
  {
    var ports = GetConnectedPorts();
    if(ports.Any())
    {
      return ports[0];
    }
    return null;
  }

  public List<string> GetDeviceAddresses()
  {
    var ret = new List<string>();
    // 64 short-address strings (0x00 to 0x3F), followed by 80 group-address strings (0x00 to
    // 0x4F), 144 entries in all.
    ret.AddRange(Enumerable.Range(0, 0x40).ToList().Select(x => "Short-Address: 0x" + x.ToString("X2")));
    ret.AddRange(Enumerable.Range(0, 0x50).ToList().Select(x => "Group-Address: 0x" + x.ToString("X2")));
    return ret;
  }

  public string GetApplication()
  {
    if (HasUsableInterface())
    {
      return _comm.GetApplication();
    }
    return null;
  }

  public string GetApplicationUniqueId()
  {
    if (HasUsableInterface())
    {
      return _comm.GetApplicationUniqueId();
    }
    return null;
  }

  public string GetVersion()
  {
    if (HasUsableInterface())
    {
      return _comm.GetVersion();
    }
    return null;
  }

  public byte? GetHardwareVersion()
  {
    if (HasUsableInterface())
    {
      return _comm.GetHardwareVersion();
    }
    return null;
  }

  /// <summary>
  /// Passing false clears a pending cancellation, so this call can both request an abort and
  /// withdraw one.
  /// </summary>
  public void AbortCommunication(bool abort)
  {
    _cancellationToken.IsCancellationRequested = abort;
  }

  public void AbortCommissioning()
  {
    _cancellationToken.IsCancellationRequested = true;
  }

  public bool AbortCommissioningSupported()
  {
    return true;
  }

  public void ShowSettingsWindow()
  {
    _comm.ShowSettingsWindow();
  }

  /// <summary>
  /// ConnectionChanged is raised even when connecting fails, so listeners always see the current
  /// state. The DTR values sent over an earlier connection are forgotten.
  /// </summary>
  public InterfaceConnectionStatus Connect()
  {
    // DTR values are reset before connecting, so none carry over from the earlier connection.
    _comm.ResetDtr();
    _comm.Connect();
    RaiseConnectionChanged();
    if (_comm.IsConnected)
    {
      return InterfaceConnectionStatus.Connected;
    }
    return InterfaceConnectionStatus.Disconnected;
  }

  public bool Disconnect()
  {
    _comm.Disconnect();
    RaiseConnectionChanged();
    // The return value is the state after disconnecting, so true means the interface is still
    // connected.
    return _comm.IsConnected;
  }

  public CommLayerInterface.ConnectionStatus GetConnectionStatus()
  {
    // Without a usable interface, the application name and unique id are null.
    return new CommLayerInterface.ConnectionStatus(_comm.IsConnected ? InterfaceConnectionStatus.Connected : InterfaceConnectionStatus.Disconnected, GetApplication(), GetApplicationUniqueId());
  }

  public void StartSniffer()
  {
    if (SniffingAvailable) _comm.StartSniffing();
  }

  public void StopSniffer()
  {
    _comm.StopSniffing();
  }

  public CommunicationMessage GetLastMessage()
  {
    // An empty queue throws instead of returning null, so callers should read once per
    // MessageReceivedEvent.
    if (_messageQueue.Count == 0) throw new IndexOutOfRangeException("No messages available");
    return _messageQueue.Dequeue();
  }

  public void InitAndIdentifyDevices(Dictionary<byte, bool> devices, NetworkLayout.NetworkNode node)
  {
    // Order matters: communication is initialized for writing, nodes are populated, the tree is
    // processed from the first child node, and communication is finalized.
    InitializeCommunication(node, ReadWriteStatus.Write);
    PopulateNodes(devices, node);
    // First() throws when the node has no children after PopulateNodes.
    ProcessNodeTree(node.Nodes.First());
    FinalizeCommunication(node);
    // RaiseScanAborted is raised at the end of every run that gets this far, not only when a scan
    // was aborted.
    RaiseScanAborted();
  }

  public void Dispose()
  {
  }

  public CommunicationSetting ChangeInterfaceAndPortInSettings(string interfaceStr, string port)
  {
    ItemValue newUsedInterface = null;
    var firstGroup = Settings.Groups[0];
    foreach (var item in firstGroup.Values)
    {
      foreach (var xmlItem in item.XmlItems)
      {
        // break leaves only the inner loop, so a matching name in a later Values entry replaces an
        // earlier match.
        if (xmlItem.Name == interfaceStr)
        {
          newUsedInterface = xmlItem;
          break;
        }
      }
    }
    var ret = new CommunicationSetting();
    if (newUsedInterface != null)
    {
      var usedInterface = new ItemValue();
      usedInterface.ChosenValue = newUsedInterface;
      usedInterface.Items = new[] { newUsedInterface };
      usedInterface.Name = "Interface";
      usedInterface.ItemType = SettingsType.Combobox;
      usedInterface.Value = "$$SELECTED";

      // A single child is chosen automatically, and a single grandchild likewise; with several
      // grandchildren the one named port is chosen, and none is chosen if no name matches.
      if (newUsedInterface.Items != null && newUsedInterface.Items.Length == 1)
      {
        newUsedInterface.ChosenValue = newUsedInterface.Items[0];
        if (newUsedInterface.ChosenValue.Items != null)
        {
          if (newUsedInterface.ChosenValue.Items.Length == 1)
            newUsedInterface.ChosenValue.ChosenValue = newUsedInterface.ChosenValue.Items[0];
          else if (newUsedInterface.ChosenValue.Items.Length > 1)
            foreach (var itemValue in newUsedInterface.ChosenValue.Items)
            {
              if (itemValue.Name == port)
              {
                newUsedInterface.ChosenValue.ChosenValue = itemValue;
                break;
              }
            }
        }
      }

      var settingsGroup = new SettingsGroup();
      settingsGroup.Name = "Device";
      settingsGroup.Values = new[] { usedInterface };

      // The returned setting holds just one "Device" group with the chosen interface; the stored
      // Settings are not replaced here.
      ret.Groups = new[] { settingsGroup };
      return ret;
    }
    // When no interface with that name is found, the current Settings come back unchanged.
    return Settings;
  }

  private bool HasSpecificMemorybank(NetworkLayout.DeviceNode node)
  {
    return node.MemorybankType == NetworkLayout.MemorybankType.SubMemorybank;
  }

  private void EnqueueMessage(CommunicationMessage message)
  {
    _messageQueue.Enqueue(message);
  }

  private void RaiseCommissioningResult(List<byte> commissionedDevices, CommissioningStatus success)
  {
    // The cancel flag is reset here, before the report, so a run started on the report starts without a pending abort.
    _cancellationToken.IsCancellationRequested = false;
    if (CommissioningDone != null)
    {
      CommissioningDone(this, new CommissioningResultEventArgs(commissionedDevices, success));
    }
  }

  private void RaiseCompleted()
  {
    if (MessageReceivedEvent != null)
    {
      MessageReceivedEvent(this, new EventArgs());
    }
  }

  private void RaiseConnectionChanged()
  {
    if (connectionChangedHandler != null)
    {
      connectionChangedHandler(this, new ConnectionEventArgs(GetConnectionStatus().InterfaceConnectionStatus));
    }
  }

  private void HandleSpecialCommand(CommunicationMessage message)
  {
    if (!_comm.IsConnected)
    {
      message.Result = Result.Failure;
      return;
    }

    switch (message.Cmd[0])
    {
      // Command 0x00 switches power only on interfaces that support it; otherwise nothing is sent.
      // Any nonzero Data[0] means on.
      case 0x00 when _comm.PowerSwitchable:
        _comm.SwitchPowerSupply(Convert.ToBoolean(message.Data[0]));
        break;
      case 0x01:
        //Only available at DALI USB interface
        if (_comm.SelectedInterface != null && _comm.SelectedInterface.Contains("USB"))
        {
          _comm.SetGlitchFilter(Convert.ToBoolean(message.Data[0]));
        }
        break;
    }
  }

  private void ForwardLog(object sender, LoggingEventArgs e)
  {
    if (logEventHandler != null)
    {
      // Only Message and TimeStamp are copied into the forwarded event, and the sender becomes
      // this layer.
      var newLoggingEvent = new LogEventArgs
      {
        Message = e.Message,
        TimeStamp = e.TimeStamp
      };
      logEventHandler(this, newLoggingEvent);
    }
  }
}
