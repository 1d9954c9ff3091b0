#region

using System;
using System.Collections.Generic;
using CommLayerInterface;
using DaliCommunicationModule;
using DatabaseHandler;
using NetworkLayout;
using Utility.Types;

#endregion

namespace DaliCommunicationModule;

internal sealed partial class DaliCommLayer : ICommissioning, ICommunicationInterface, ICommHandler, IDisposable,
    ISniffer, ICommInitialization, IAddressing, IDaliDiscover, IDaliSettings, IGrouping, INodeProperties, IRevealing
{
    #region EventHandlers

    public event EventHandler<CommissioningResultEventArgs> CommissioningDone;

    #endregion

    #region Constructor and Consts

    /// <summary>
    /// Provide String that the driver will return in every call to ScanOn...
    /// </summary>
    private const string DALI_BUSTER2 = "DALI_BUSTER2";

    private const int INITIALISE = 0x102; //258
    private const int TERMINATE = 0x100; //256


    private const int SET_OPERATING_MODE = 0x23; //35
    private const int SET_DTR = 0x101; //257


    /// <summary>
    /// 0xff addresses every device on the bus at once rather than a single short address.
    /// </summary>
    private const byte BROADCAST_ADDRESS = 0xff;

    /// <summary>
    /// Short addresses run 0 to 63, and group addresses start right after at 64 (GROUP_0_ADDRESS).
    /// </summary>
    private const int MAX_CHANNELS = 64;
    private const int MAX_GROUPS = 16;

    private readonly List<string> _lcpDevices;
    private readonly IMemoryBanksDatabaseHandler _memoryBanksDatabaseHandler;
    private readonly IDaliCommunicationModule _comm;
    private readonly Queue<CommunicationMessage> _messageQueue;
    private readonly CancellationToken _cancellationToken;

    private EventHandler<StringEventArgs> progressHandler;
    private EventHandler<ConnectionEventArgs> connectionChangedHandler;
    private EventHandler<LogEventArgs> logEventHandler;
    private EventHandler<SniffingDataEventArgs> sniffingDataHandler;
    private EventHandler deviceInitDoneHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> allAddressesResetHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> addressResetHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> addressSet;
    private EventHandler<DiscoverStatusEventArgs> discoverStatus;
    private EventHandler<ScanByShortAddressEventArgs> scanByShortAddressHandler;
    private EventHandler<ScanByRandomAddressAndCommissionEventArgs> scanByRandomAddressHandler;
    private EventHandler<ScanSingleDeviceAndCommissionEventArgs> scanSingleDeviceHandler;
    private EventHandler<BooleanResultEventArgs> completeResetDoneHandler;
    private EventHandler<NetworkStatusEventArgs> networkStatusHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> groupsQueriedHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> deviceAddedToGroupHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> deviceRemovedFromGroupHandler;
    private EventHandler<Utility.EventArgs.ResultEventArgs> groupRemovedHandler;
    private EventHandler<EventArgs> nodePropertiesChangedHandler;

    /// <summary>
    /// The handler shares the cancellation token with the module's discovery, so AbortScan and
    /// AbortCommissioning reach a running scan.
    /// </summary>
    internal DaliCommLayer(IMemoryBanksDatabaseHandler memoryBanksDatabaseHandler, IDaliCommunicationModule comm, CancellationToken cancellationToken)
    {
        _memoryBanksDatabaseHandler = memoryBanksDatabaseHandler;
        _comm = comm;
        _cancellationToken = cancellationToken;
        _messageQueue = new Queue<CommunicationMessage>();
        _lcpDevices = new List<string>();
        _comm.OnLoggingEvent += ForwardLog;
        _comm.OnSniffingDataEvent += ForwardSniffingData;
        _comm.OnDiscoverEvent += ForwardDiscoverStatus;
        _comm.OnCommissioningEvent += OnDiscoverProgress;
    }


    #endregion

    #region Private properties

    public event EventHandler<DiscoverStatusEventArgs> CommissioningStatusEvent;

    #endregion


    #region ICommissioning Interface

    /// <summary>
    ///     Commission single device
    /// </summary>
    public void CommissionSingleDevice()
    {
        // An empty list is still reported when the driver assigns nothing, so listeners always
        // receive a result, never null.
        var assignedAddresses = new List<byte>();

        // Call Commission single device
        var assignedAddress = _comm.CommissionSingleDevice();

        // A null return means no address was assigned; the cast below is only reached with a
        // value.
        if (assignedAddress != null)
        {
            assignedAddresses.Add((byte)assignedAddress);
        }

        // If the commissioning was canceled.
        if (_cancellationToken.IsCancellationRequested)
        {
            // Cancellation is checked after the call returns, so a canceled run still reports
            // whatever addresses were assigned before it stopped.
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.Canceled);
        }
        else
        {
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.OK);
        }
    }

    /// <summary>
    ///     Commission all devices
    /// </summary>
    public void CommissionAllDevices()
    {
        // Execute Commissioning of all devices
        var assignedAddresses = _comm.CommissionAllDevices();

        // If the commissioning was canceled.
        if (_cancellationToken.IsCancellationRequested)
        {
            // The driver's list is passed through as returned, including any partial result from a
            // canceled run.
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.Canceled);
        }
        else
        {
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.OK);
        }
    }

    /// <summary>
    ///     Commission uncommissioned devices using FIND_NEXT_SMALLERVALUE
    /// </summary>
    public void CommissionUncommissionedDevices()
    {
        // Execute Commissioning of uncommissioned devices
        var assignedAddresses = _comm.CommissionUncommissionedDevices();

        // If the commissioning was canceled.
        if (_cancellationToken.IsCancellationRequested)
        {
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.Canceled);
        }
        else
        {
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.OK);
        }
    }

    /// <summary>
    ///     Commission any uncommissioned devices using FIND_NEXT_SMALLERVALUE and commission specific
    ///     short addresses.
    /// </summary>
    public void CommissionUncommissionedDevicesAndDevicesOnShortAddress(List<byte> shortAddresses)
    {
        // Execute Commissioning of uncommissioned devices
        var assignedAddresses = _comm.CommissionUncommissionedDevicesAndDevicesOnShortAddress(shortAddresses);

        // If the commissioning was canceled.
        if (_cancellationToken.IsCancellationRequested)
        {
            // The short addresses given are handed to the driver unchanged; this layer neither
            // filters duplicates nor checks their range.
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.Canceled);
        }
        else
        {
            RaiseCommissioningResult(assignedAddresses, CommissioningStatus.OK);
        }
    }

    /// <summary>
    /// No status event is raised here; the caller gets no confirmation of the new power state from
    /// this layer.
    /// </summary>
    public void SwitchPowerSupply(bool powerSupplyOn)
    {
        _comm.SwitchPowerSupply(powerSupplyOn);
    }

    #endregion

    #region IAddressing Interface

    /// <summary>
    ///     Deletes the short address of one device.
    /// </summary>
    public void ResetAddress(NetworkNode nodeToReset)
    {
        var address = nodeToReset.Address as DaliAddress;
        OnAddressReset(address != null && DeleteShortAddress(address.Address));
    }

    /// <summary>
    ///     Deletes the short addresses of all devices on the bus.
    /// </summary>
    public void ResetAllAddresses(NetworkNode rootNode)
    {
        OnAllAddressesReset(DeleteShortAddress(BROADCAST_ADDRESS));
    }

    #endregion

    #region INodeProperties Interface

    /// <summary>
    ///     Reads the identification of a device into its node.
    /// </summary>
    public void ReadNodeProperties(NetworkNode node)
    {
        if (SupportsPropertyReading(node))
        {
            new DaliDeviceReader(_memoryBanksDatabaseHandler).GetAdditionalInformation((DeviceNode)node, _comm);
        }
        RaiseNodePropertiesChanged();
    }

    #endregion


    #region ICommInterface Interface

    /// <summary>
    ///     Check if the given node is valid
    /// </summary>
    /// <param name="node">Node to check</param>
    /// <returns>true/false</returns>
    public bool CanCommunicateWithNetworkNode(NetworkNode node)
    {
        // Only null is rejected; any non-null node is accepted without checking its type or
        // address.
        return node != null;
    }

    public VirtualDeviceProperties GetVirtualDeviceProperties()
    {
        // Every capability is fixed here except copying the virtual input device, which is the
        // only one reported as false.
        return new VirtualDeviceProperties(
            true, // capAddressing
            true, // capRemoteAddressing
            true, // capReveal
            true, // capForcedFunctions
            false, // capNeedToCopyVirtualInputDevice
            true // capDownloadKeyToDevice
        );
    }


    #region Events

    public event EventHandler<StatusEventArgs> CommInitializationDone;
    public event EventHandler<StatusEventArgs> CommFinalizationDone;
    public event EventHandler MessageReceivedEvent;

    #endregion

    #endregion

    #region Service constants definitions

    /// <summary>
    ///     Query Groups 0-7
    /// </summary>
    private const int QUERY_GROUPS_0_7 = 0xC0; // 192

    /// <summary>
    ///     Query Groups 8-15
    /// </summary>
    private const int QUERY_GROUPS_8_15 = 0xC1; // 193

    /// <summary>
    ///     Query control gear
    /// </summary>
    private const int QUERY_CONTROL_GEAR = 0x91; // 145

    /// <summary>
    ///     Number of groups
    /// </summary>
    private const int NUMBER_OF_GROUPS = 16;

    /// <summary>
    ///     Group 0 address
    /// </summary>
    private const byte GROUP_0_ADDRESS = 0x40; // 64

    /// <summary>
    ///     Group 15 address
    /// </summary>
    private const byte GROUP_15_ADDRESS = 0x4F; // 79

    #endregion

    #region Private constants

    /// <summary>
    /// Memory bank 0 holds the identification data; the offsets below are byte positions within it.
    /// </summary>
    private const byte MB0 = 0x00;
    private const byte MB_ADDRESS_SERIALNUMBER = 0x0B;
    private const byte MB_ADDRESS_HARDWAREVERSION = 0x13;
    private const byte HARDWAREVERSION_LENGTH = 0x02;
    private const byte SERIALNUMBER_LENGTH = 0x4;
    /// <summary>
    /// The serial number is read as 8 bytes on edition-2 devices, against 4 bytes otherwise.
    /// </summary>
    private const byte SERIALNUMBER_LENGTH_DALI_ED2 = 0x8;
    private const ushort MB_CONTROLS_PRODUCT_IDENTIFICATION = 0x6432;
    private const byte MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MAJOR_VERSION = 0x01;
    private const byte MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MINOR_VERSION = 0x45;

    #endregion
}
