using System;
using System.Collections.Generic;
using System.Threading;
using CommLayerInterface;
using NetworkLayout;
using Utility.EventArgs;

namespace Tests.CommLayer
{
    /// <summary>
    /// A protocol handler that only sends: it answers each message at once from a memory of its
    /// own and records what it was sent.
    /// </summary>
    public class PlainCommHandler : ICommHandler
    {
        private readonly Queue<CommunicationMessage> _replies = new Queue<CommunicationMessage>();
        private readonly Dictionary<int, byte> _memory = new Dictionary<int, byte>();

        public List<CommunicationMessage> Sent { get; } = new List<CommunicationMessage>();
        public bool? AbortedWith { get; private set; }
        public bool Disposed { get; private set; }
        public bool DisconnectedBeforeDispose { get; private set; }

        public bool SniffingAvailable => false;
        public CommunicationSetting Settings { get; set; } = new CommunicationSetting();

        public event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;
        public event EventHandler<LogEventArgs> LogMessageEvent;
        public event EventHandler MessageReceivedEvent;
        public event EventHandler<StringEventArgs> UpdateProgress;

        public void Send(CommunicationMessage message)
        {
            lock (Sent) Sent.Add(message);
            switch (message.Type)
            {
                case MessageType.ReadParameter:
                    message.Data = new byte[message.NrOfBytes];
                    for (int i = 0; i < message.NrOfBytes; i++)
                        _memory.TryGetValue(message.DC * 256 + message.Addr + i, out message.Data[i]);
                    break;
                case MessageType.WriteParameter:
                    for (int i = 0; i < message.Data.Length; i++)
                        _memory[message.DC * 256 + message.Addr + i] = message.Data[i];
                    break;
                case MessageType.Command:
                    message.Data = new[] { (byte)(message.Cmd[0] + 1) };
                    break;
            }
            message.Result = Result.Success;
            lock (_replies) _replies.Enqueue(message);
            MessageReceivedEvent?.Invoke(this, EventArgs.Empty);
        }

        public CommunicationMessage GetLastMessage()
        {
            lock (_replies) return _replies.Dequeue();
        }

        public void AbortCommunication(bool abort) => AbortedWith = abort;
        public Commands GetCommands() => new Commands();
        public List<string> GetDeviceAddresses() => new List<string>();
        public string GetApplication() => "test";
        public string GetApplicationUniqueId() => "test-1";
        public string GetVersion() => "1.0";
        public byte? GetHardwareVersion() => 1;
        public void ShowSettingsWindow() { }
        public InterfaceConnectionStatus Connect() => InterfaceConnectionStatus.Connected;
        public bool Disconnect() => DisconnectedBeforeDispose = !Disposed;
        public ConnectionStatus GetConnectionStatus() => new ConnectionStatus(InterfaceConnectionStatus.Connected, "test", "port");
        public bool IsUsbInterfaceDetected() => true;
        public bool FindSelectedPort(string selectedPort, string selectedInterface) => false;
        public ItemValue[] GetConnectedPorts() => new ItemValue[0];
        public ItemValue GetFirstConnectedInterface() => null;
        public ItemValue GetPortOfFirstConnectedInterface() => null;
        public void Dispose() => Disposed = true;
    }

    /// <summary>
    /// A protocol handler that also offers the capabilities the proxies look for; each call is
    /// recorded and answered with the handler's event.
    /// </summary>
    public class CapableCommHandler : PlainCommHandler, IAddressing, ICommInitialization, ICommissioning,
        ICommunicationInterface, IDaliDiscover, IDiscover, IDirtyBytes, INodeProperties
    {
        public readonly List<string> Calls = new List<string>();
        public readonly ManualResetEventSlim Called = new ManualResetEventSlim();

        private void Record(string call)
        {
            lock (Calls) Calls.Add(call);
            Called.Set();
        }

        public event EventHandler<ResultEventArgs> AllAddressesReset;
        public event EventHandler<ResultEventArgs> AddressReset;
        public event EventHandler<ResultEventArgs> AddressSet;
        public void ResetAllAddresses(NetworkNode rootNode) => AllAddressesReset?.Invoke(this, new ResultEventArgs(true));
        public void ResetAddress(NetworkNode nodeToReset) => AddressReset?.Invoke(this, new ResultEventArgs(true));
        public void SetAddress(NetworkNode nodeToSet, NetworkAddress addressToSet) => AddressSet?.Invoke(this, new ResultEventArgs(true));

        public event EventHandler<StatusEventArgs> CommInitializationDone;
        public event EventHandler<StatusEventArgs> CommFinalizationDone;
        public bool AbortInitializationSupported => true;
        public bool InitializationRequiresUserAction(NetworkNode node, out string header, out string text)
        {
            header = "header";
            text = "text";
            return true;
        }
        public bool InitializationRequired(NetworkNode node) => true;
        public void InitializeCommunication(NetworkNode node, ReadWriteStatus status)
        {
            Record("Initialize " + (int)status);
            CommInitializationDone?.Invoke(this, new StatusEventArgs(true));
        }
        public void AbortInitialization() => Record("AbortInitialization");
        public void FinalizeCommunication(NetworkNode node) => CommFinalizationDone?.Invoke(this, new StatusEventArgs(true));

        public event EventHandler<CommissioningResultEventArgs> CommissioningDone;
        public event EventHandler<DiscoverStatusEventArgs> CommissioningStatusEvent;
        public event EventHandler DeviceInitDone;
        public void CommissionSingleDevice() => Record("CommissionSingleDevice");
        public void CommissionAllDevices() => Record("CommissionAllDevices");
        public void CommissionUncommissionedDevices() => Record("CommissionUncommissionedDevices");
        public void CommissionUncommissionedDevicesAndDevicesOnShortAddress(List<byte> shortAddresses) => Record("CommissionOnShortAddress");
        public void InitAndIdentifyDevices(Dictionary<byte, bool> devices, NetworkNode node) => DeviceInitDone?.Invoke(this, EventArgs.Empty);
        public void AbortCommissioning() => Record("AbortCommissioning");
        public bool AbortCommissioningSupported() => true;
        public void RaiseCommissioningDone(List<byte> devices) =>
            CommissioningDone?.Invoke(this, new CommissioningResultEventArgs(devices, CommissioningStatus.Commissioned));

        public void SwitchPowerSupply(bool powerSupplyOn) => Record("Power " + powerSupplyOn);

        public event EventHandler<DiscoverStatusEventArgs> DiscoverStatusEvent;
        public event EventHandler<ScanByRandomAddressAndCommissionEventArgs> ScanByRandomAddressAndCommissionDone;
        public event EventHandler<ScanByShortAddressEventArgs> ScanByShortAddressDone;
        public event EventHandler<ScanSingleDeviceAndCommissionEventArgs> ScanSingleDeviceAndCommissionDone;
        public event EventHandler<BooleanResultEventArgs> CompleteResetDone;
        public void ScanByRandomAddressAndCommission(byte customAddress) => Record("ScanByRandomAddress");
        public void ScanByShortAddress()
        {
            var found = new Dictionary<byte, NumberOfDevices> { { 3, NumberOfDevices.One } };
            ScanByShortAddressDone?.Invoke(this, new ScanByShortAddressEventArgs(new DiscoveredDevices(found, NumberOfDevices.None), true));
        }
        public void ScanSingleDeviceAndCommission() => Record("ScanSingleDevice");
        public void AbortScan() => Record("AbortScan");
        public bool AbortScanSupported() => true;
        public void CompleteReset() => CompleteResetDone?.Invoke(this, new BooleanResultEventArgs(true));

        public event EventHandler<DiscoverResultEventArgs> DiscoveryDone;
        public event EventHandler<IdentifyStatusEventArgs> IdentifyStatusEvent;
        public event EventHandler<IdentifyResultEventArgs> IdentifyDone;
        public void Discover(NetworkNode rootNode) => DiscoveryDone?.Invoke(this, new DiscoverResultEventArgs(Status.SUCCESS));
        public void Identify(NetworkNode rootNode) => IdentifyDone?.Invoke(this, new IdentifyResultEventArgs(Status.SUCCESS));
        public bool AbortDiscover() => true;
        public bool AbortIdentify() => true;
        public bool AbortSupported() => true;

        public bool DirtyBytesSupported() => true;
        public Result SetMemorybanksToWrite(NetworkNode node, List<ushort> memorybankIds, List<ushort> writableMemoryBanks)
        {
            Record("Dirty " + string.Join(",", memorybankIds));
            return Result.Success;
        }

        public event EventHandler<EventArgs> NodePropertiesChanged;
        public void ReadNodeProperties(NetworkNode node) => NodePropertiesChanged?.Invoke(this, EventArgs.Empty);
        public string GetUniqueChipId(NetworkNode node) => "chip";
        public bool SupportsPropertyReading(NetworkNode node) => true;
    }
}
