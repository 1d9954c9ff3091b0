namespace CommLayerInterface
{
    using System;
    using System.Collections.Generic;
    using NetworkLayout;
    using Utility.EventArgs;

    /// <summary>
    /// Called with the transaction id a message was given, before its reply can arrive.
    /// </summary>
    public delegate void TransactionIdCallback(int transactionId);

    /// <summary>
    /// A protocol handler (DALI, NFC, ...) that the communication layer sends messages through.
    /// A reply is announced by <see cref="MessageReceivedEvent"/> and taken with <see cref="GetLastMessage"/>.
    /// </summary>
    public interface ICommHandler : IDisposable
    {
        bool SniffingAvailable { get; }

        CommunicationSetting Settings { get; set; }

        event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;

        event EventHandler<LogEventArgs> LogMessageEvent;

        event EventHandler MessageReceivedEvent;

        event EventHandler<StringEventArgs> UpdateProgress;

        void Send(CommunicationMessage message);

        CommunicationMessage GetLastMessage();

        void AbortCommunication(bool abort);

        Commands GetCommands();

        List<string> GetDeviceAddresses();

        string GetApplication();

        string GetApplicationUniqueId();

        string GetVersion();

        byte? GetHardwareVersion();

        void ShowSettingsWindow();

        InterfaceConnectionStatus Connect();

        bool Disconnect();

        ConnectionStatus GetConnectionStatus();

        bool IsUsbInterfaceDetected();

        bool FindSelectedPort(string selectedPort, string selectedInterface);

        ItemValue[] GetConnectedPorts();

        ItemValue GetFirstConnectedInterface();

        ItemValue GetPortOfFirstConnectedInterface();
    }

    /// <summary>
    /// A handler that can capture the bus traffic.
    /// </summary>
    public interface ISniffer
    {
        event EventHandler<SniffingDataEventArgs> SniffingDataEvent;

        void StartSniffer();

        void StopSniffer();
    }

    /// <summary>
    /// A handler that can reset and set device addresses.
    /// </summary>
    public interface IAddressing
    {
        event EventHandler<ResultEventArgs> AllAddressesReset;

        event EventHandler<ResultEventArgs> AddressReset;

        event EventHandler<ResultEventArgs> AddressSet;

        void ResetAllAddresses(NetworkNode rootNode);

        void ResetAddress(NetworkNode nodeToReset);

        void SetAddress(NetworkNode nodeToSet, NetworkAddress addressToSet);
    }

    /// <summary>
    /// A handler that can commission devices.
    /// </summary>
    public interface ICommissioning
    {
        event EventHandler<CommissioningResultEventArgs> CommissioningDone;

        event EventHandler<DiscoverStatusEventArgs> CommissioningStatusEvent;

        event EventHandler DeviceInitDone;

        void CommissionSingleDevice();

        void CommissionAllDevices();

        void CommissionUncommissionedDevices();

        void CommissionUncommissionedDevicesAndDevicesOnShortAddress(List<byte> shortAddresses);

        void InitAndIdentifyDevices(Dictionary<byte, bool> devices, NetworkNode node);

        void AbortCommissioning();

        bool AbortCommissioningSupported();
    }

    /// <summary>
    /// A handler that opens and closes a communication session with a node.
    /// </summary>
    public interface ICommInitialization
    {
        event EventHandler<StatusEventArgs> CommInitializationDone;

        event EventHandler<StatusEventArgs> CommFinalizationDone;

        bool AbortInitializationSupported { get; }

        bool InitializationRequiresUserAction(NetworkNode node, out string header, out string text);

        bool InitializationRequired(NetworkNode node);

        void InitializeCommunication(NetworkNode node, ReadWriteStatus status);

        void AbortInitialization();

        void FinalizeCommunication(NetworkNode node);
    }

    /// <summary>
    /// A DALI handler that scans the bus for devices.
    /// </summary>
    public interface IDaliDiscover
    {
        event EventHandler<DiscoverStatusEventArgs> DiscoverStatusEvent;

        event EventHandler<ScanByRandomAddressAndCommissionEventArgs> ScanByRandomAddressAndCommissionDone;

        event EventHandler<ScanByShortAddressEventArgs> ScanByShortAddressDone;

        event EventHandler<ScanSingleDeviceAndCommissionEventArgs> ScanSingleDeviceAndCommissionDone;

        event EventHandler<BooleanResultEventArgs> CompleteResetDone;

        event EventHandler DeviceInitDone;

        void ScanByRandomAddressAndCommission(byte customAddress);

        void ScanByShortAddress();

        void ScanSingleDeviceAndCommission();

        void InitAndIdentifyDevices(Dictionary<byte, bool> devices, NetworkNode node);

        void AbortScan();

        bool AbortScanSupported();

        void CompleteReset();
    }

    /// <summary>
    /// A handler that discovers and identifies devices.
    /// </summary>
    public interface IDiscover
    {
        event EventHandler<DiscoverStatusEventArgs> DiscoverStatusEvent;

        event EventHandler<DiscoverResultEventArgs> DiscoveryDone;

        event EventHandler<IdentifyStatusEventArgs> IdentifyStatusEvent;

        event EventHandler<IdentifyResultEventArgs> IdentifyDone;

        void Discover(NetworkNode rootNode);

        void Identify(NetworkNode rootNode);

        bool AbortDiscover();

        bool AbortIdentify();

        bool AbortSupported();
    }

    /// <summary>
    /// A handler that manages device groups.
    /// </summary>
    public interface IGrouping
    {
        event EventHandler<ResultEventArgs> GroupsQueried;

        event EventHandler<ResultEventArgs> DeviceAddedToGroup;

        event EventHandler<ResultEventArgs> DeviceRemovedFromGroup;

        event EventHandler<ResultEventArgs> GroupRemoved;

        bool QueryGroupsAllowed(NetworkNode node);

        bool QueryGroups(NetworkNode node);

        bool AddToNewGroup(NetworkNode network, NetworkNode node, GroupType type);

        bool AddToGroup(NetworkNode node, NetworkNode group);

        bool RemoveFromGroup(NetworkNode node, NetworkNode group);

        bool MoveToGroup(NetworkNode node, NetworkNode originGroup, NetworkNode destinationGroup);

        bool RemoveGroup(NetworkNode network, NetworkNode group);

        void ClearGroups(NetworkNode network);
    }

    /// <summary>
    /// A handler that builds wireless networks.
    /// </summary>
    public interface INetworkBuilder
    {
        event EventHandler<ResultEventArgs> AreaScanned;

        event EventHandler<ResultEventArgs> DeviceAdded;

        event EventHandler<ResultEventArgs> DeviceJoined;

        event EventHandler<ResultEventArgs> NetworkClosed;

        event EventHandler<ResultEventArgs> DeviceRemoved;

        event EventHandler<AddedToNetworkEventArgs> AddedToOpenNetwork;

        void ScanArea(NetworkNode node);

        bool AbortScanAreaSupported();

        void OpenNetwork(NetworkNode node);

        void AddToNewNetwork(NetworkNode node);

        void AddToOpenNetwork(NetworkNode node);

        void AddToNetwork(NetworkNode node, NetworkNode destinationNetwork);

        void RemoveFromNetwork(NetworkNode device, NetworkNode networkToRemoveFrom);
    }

    /// <summary>
    /// A handler that reads node properties.
    /// </summary>
    public interface INodeProperties
    {
        event EventHandler<EventArgs> NodePropertiesChanged;

        void ReadNodeProperties(NetworkNode node);

        string GetUniqueChipId(NetworkNode node);

        bool SupportsPropertyReading(NetworkNode node);
    }

    /// <summary>
    /// A handler that reports a device's software version and kind.
    /// </summary>
    public interface IDeviceInfo
    {
        event EventHandler<StringEventArgs> SwVersionReturned;

        event EventHandler<DeviceInfoEventArgs> DeviceInfoReturned;

        void GetSoftwareVersion(NetworkNode node);

        void GetDeviceInfo(NetworkNode node);
    }

    /// <summary>
    /// A handler that updates a device's firmware.
    /// </summary>
    public interface IFirmwareUpdate
    {
        event EventHandler<FirmwareUpdateProgressEventArgs> FirmwareUpdateProgress;

        event EventHandler<ResultEventArgs> FirmwareUpdated;

        void UpdateFirmware(string updateFile);

        bool FirmwareUpdateRequired();

        bool FallbackInstalled(string fallbackDirectory);

        bool InstallFallbackFlag(string fallbackFlagDirectory);
    }

    /// <summary>
    /// A DALI handler that checks the state of the bus.
    /// </summary>
    public interface IDaliSettings
    {
        event EventHandler<NetworkStatusEventArgs> NetworkStatusCheckDone;

        void CheckNetworkStatus(NetworkNode node);
    }

    /// <summary>
    /// A handler that can make a device show itself.
    /// </summary>
    public interface IRevealing
    {
        bool Reveal(NetworkNode node);

        bool SupportsRevealing(NetworkNode node);
    }

    /// <summary>
    /// A handler that serves several DMX universes.
    /// </summary>
    public interface IUniverse
    {
        List<int> GetUniverses();

        void ChangeUniverse(int? universe);
    }

    /// <summary>
    /// A handler that marks the memory banks a write is going to change.
    /// </summary>
    public interface IDirtyBytes
    {
        bool DirtyBytesSupported();

        Result SetMemorybanksToWrite(NetworkNode node, List<ushort> memorybankIds, List<ushort> writableMemoryBanks);
    }

    /// <summary>
    /// A handler whose interface can switch the bus power supply.
    /// </summary>
    public interface ICommunicationInterface
    {
        void SwitchPowerSupply(bool powerSupplyOn);
    }

    /// <summary>
    /// Event args carrying a received message.
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        public CommunicationMessage Message { get; set; }
    }

    /// <summary>
    /// Event args carrying the progress of the tracked messages, from 0 to 1.
    /// </summary>
    public class ProgressStatusEventArgs : EventArgs
    {
        public double Progress { get; set; }
    }
}
