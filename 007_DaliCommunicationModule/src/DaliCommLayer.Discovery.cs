/*
 * Runs discovery and commissioning on a DALI bus by delegating the bus work to _comm and reporting
 * each outcome through an event rather than a return value. Every public scan or reset call first
 * clears the shared _cancellationToken flag, calls _comm, and then passes the result to a private
 * Raise method that wraps it in event args for the matching handler field. AbortScan sets that
 * flag, and RaiseScanAborted clears it again. The public events use explicit add/remove accessors
 * over private delegate fields, so subscribers and the Raise methods share those fields.
 */
using System;
using System.Collections.Generic;
using CommLayerInterface;
using DaliCommunicationModule;
using NetworkLayout;
using DaliCommunicationModule.Properties;
using Utility;
using Utility.Types;
using Utility.EventArgs;
using System.Linq;

namespace DaliCommunicationModule;

// Primary mediator class for DALI communication.
internal sealed partial class DaliCommLayer : ICommunicationInterface, ICommissioning, ICommHandler, IDisposable, ICommInitialization, IDaliSettings, IAddressing, IRevealing, INodeProperties, ISniffer, IDaliDiscover, IGrouping
{
    #region Commissioning Commands

    public void ScanByRandomAddressAndCommission(byte customAddress = 255)
    {
        Dictionary<byte, bool> shortAddresses;

        // Clearing the flag here keeps an earlier AbortScan from cancelling this new scan.
        _cancellationToken.IsCancellationRequested = Constant.False;

        var numberOfDevices = _comm.ScanByRandomAddress(customAddress);
        // Each branch reports success as true, so the three cases differ only in the dictionary
        // they send.
        switch (numberOfDevices)
        {
            case NumberOfDevices.Zero:
                RaiseRandomAddressScanCompleted(new Dictionary<byte, bool>(), Constant.True);
                break;

            case NumberOfDevices.One:
                // With exactly one device found, it is reported under customAddress with false
                // (not newly commissioned); with the default 255, the dictionary holds {255:
                // false}.
                RaiseRandomAddressScanCompleted(new Dictionary<byte, bool>()
                {
                    { customAddress, Constant.False }
                }, Constant.True);
                break;

            default:
                var discoveredDevices = _comm.ScanByShortAddress();
                // Short addresses answered by exactly one device become false entries; for
                // example, if address 3 has One and 5 has Two, this gives {3: false} and ls
                // becomes [5].
                shortAddresses = (from pair in discoveredDevices.DevicesByShortAddress where pair.Value == NumberOfDevices.One select pair.Key).ToDictionary(k => k, k => Constant.False);

                // The "> One" test depends on the ordering of the NumberOfDevices enum values and
                // collects the addresses that more than one device shares.
                var ls = (from t in discoveredDevices.DevicesByShortAddress where t.Value > NumberOfDevices.One select t.Key).ToList();

                // Commissioning runs only when there are uncommissioned devices or shared
                // addresses; otherwise only the single-device entries are reported.
                if (discoveredDevices.UncommissionedDevices != NumberOfDevices.Zero || ls.Any())
                {
                    var results = _comm.CommissionUncommissionedDevicesAndDevicesOnShortAddress(ls);

                    foreach (var address in results)
                    {
                        // Dictionary.Add throws on a duplicate key, so the returned addresses must
                        // not repeat any address already marked false above.
                        shortAddresses.Add(address, Constant.True);
                    }
                }

                RaiseRandomAddressScanCompleted(shortAddresses, Constant.True);
                break;
        }
    }

    public void ScanByShortAddress()
    {
        DiscoveredDevices discoveredDevices;

        _cancellationToken.IsCancellationRequested = Constant.False;

        discoveredDevices = _comm.ScanByShortAddress();
        RaiseShortAddressScanCompleted(discoveredDevices);
    }

    /// <summary>
    /// Tries the cheaper path first: a device that already has a short address is reported as it
    /// is, and commissioning is attempted only if none answered.
    /// </summary>
    public void ScanSingleDeviceAndCommission()
    {
        _cancellationToken.IsCancellationRequested = Constant.False;

        byte? shortAddress = _comm.ScanSingleDeviceByShortAddress();
        if (shortAddress != null)
        {
            RaiseSingleDeviceScanCompleted(shortAddress, Constant.True);
            return;
        }

        var device = _comm.CommissionSingleDevice();
        if (device != null)
        {
            RaiseSingleDeviceScanCompleted(device, Constant.True);
            return;
        }

        // A null address with false means that neither the scan nor commissioning produced a
        // device.
        RaiseSingleDeviceScanCompleted(null, Constant.False);
    }

    public void CompleteReset()
    {
        bool success;

        _cancellationToken.IsCancellationRequested = Constant.False;

        success = _comm.CompleteReset();
        RaiseResetCompleted(success);
    }

    public void AbortScan()
    {
        // Only sets the shared flag; each scan method clears it again at its start.
        _cancellationToken.IsCancellationRequested = Constant.True;
    }

    public bool AbortScanSupported()
    {
        return Constant.True;
    }

    #endregion //Commissioning Commands

    #region Arg Converters

    private void RaiseShortAddressScanCompleted(DiscoveredDevices discoveredDevices, bool success = Constant.True)
    {
        scanByShortAddressHandler?.Invoke(this, new ScanByShortAddressEventArgs(discoveredDevices, success));
    }

    private void RaiseRandomAddressScanCompleted(Dictionary<byte, bool> shortAddresses, bool success)
    {
        scanByRandomAddressHandler?.Invoke(this, new ScanByRandomAddressAndCommissionEventArgs(shortAddresses, success));
    }

    private void RaiseSingleDeviceScanCompleted(byte? shortAddress, bool success)
    {
        scanSingleDeviceHandler?.Invoke(this, new ScanSingleDeviceAndCommissionEventArgs(shortAddress, success));
    }

    /// <summary>
    /// Re-raises _comm progress with this layer as sender, copying only the message and the device
    /// count.
    /// </summary>
    private void ForwardDiscoverStatus(object sender, DaliCommunicationModule.DiscoverEventArgs e)
    {
        discoverStatus?.Invoke(this, new DiscoverStatusEventArgs(e.StatusMessage, e.NumberOfDevicesFound));
    }

    /// <summary>
    /// Raises deviceInitDoneHandler with empty args and then clears the flag, so the next scan does
    /// not start out cancelled.
    /// </summary>
    private void RaiseScanAborted()
    {
        deviceInitDoneHandler?.Invoke(this, new EventArgs());
        _cancellationToken.IsCancellationRequested = Constant.False;
    }

    private void RaiseResetCompleted(bool success)
    {
        completeResetDoneHandler?.Invoke(this, new BooleanResultEventArgs(success));
    }

    #endregion // Arg Converters

    #region Events

    public event EventHandler<NetworkStatusEventArgs> NetworkStatusCheckDone
    {
        add { networkStatusHandler += value; }
        remove { networkStatusHandler -= value; }
    }

    #endregion //Events

    #region INodeProperties Implementation

    public void CheckNetworkStatus(NetworkLayout.NetworkNode node)
    {
        // The cast throws InvalidCastException if the node's address is not a DaliAddress.
        var node1 = (NetworkLayout.DaliAddress)node.Address;
        byte addr = node1.Address;

        // A DAPC command with level 0 is sent as a probe, and only its CommunicationResult is
        // used.
        var commandModel = _comm.CommandSend(addr, Command.DAPC, 0);
        var result = commandModel.Result;

        switch (result)
        {
            case CommunicationResult.Success:
                RaiseNetworkStatus(Result.Success);
                break;

            case CommunicationResult.Fail:
                RaiseNetworkStatus(Result.Fail);
                break;

            case CommunicationResult.Collision:
                RaiseNetworkStatus(Result.Collision);
                break;
            case CommunicationResult.NoDataAvail:
                RaiseNetworkStatus(Result.NoDataAvailable);
                break;

            // Any result not listed above is reported as Fail.
            default:
                RaiseNetworkStatus(Result.Fail);
                break;
        }
    }

    void RaiseNetworkStatus(Result result)
    {
        networkStatusHandler?.Invoke(this, new NetworkStatusEventArgs(result));
    }

    #endregion // INodeProperties Implementation

    #region IGrouping Implementation                  

    /// <summary>
    /// The grouping events only register handlers on the private fields, which the raising code
    /// invokes.
    /// </summary>
    public event EventHandler<Utility.EventArgs.ResultEventArgs> GroupsQueried
    {
        add { groupsQueriedHandler += value; }
        remove { groupsQueriedHandler -= value; }
    }

    public event EventHandler<Utility.EventArgs.ResultEventArgs> DeviceAddedToGroup
    {
        add { deviceAddedToGroupHandler += value; }
        remove { deviceAddedToGroupHandler -= value; }
    }

    public event EventHandler<Utility.EventArgs.ResultEventArgs> DeviceRemovedFromGroup
    {
        add { deviceRemovedFromGroupHandler += value; }
        remove { deviceRemovedFromGroupHandler -= value; }
    }

    #endregion // IGrouping Implementation
}
