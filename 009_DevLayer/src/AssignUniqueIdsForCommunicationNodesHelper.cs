/*
 * Three device finders each run an asynchronous chain on a communication proxy. Each one starts a
 * commissioning or scan step, waits for that step's completion event, passes the resulting devices
 * with the stored network node to InitAndIdentifyDevices, and reports the outcome through
 * RaiseDevicesFound. Every handler unsubscribes itself before doing anything else, so each
 * subscription serves one completion only and the next stage's handler is attached just before
 * that stage starts. The proxy and node are fixed in the constructor and shared by Run and every
 * handler. Every path ends in exactly one RaiseDevicesFound call: false on any failure, and true
 * only after initialization finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using Languages;
using NetworkLayout;
using CommLayerInterface;
using CommLayer;
using DeviceLayerInterface;
using CommLayer.InterfaceProxy;

#region EnOceanSet
/// <summary>
/// Finds devices by commissioning all of them at once, then initializing and identifying every
/// device that was commissioned.
/// </summary>
class FlagCodeProvider : DeviceFinder
{
    private readonly CommissionProxy _commissionProxy;
    private readonly NetworkNode _networkNode;

    internal FlagCodeProvider(ICommunicationManager communicationManager, NetworkNode networkNode)
    {
        _commissionProxy = new CommissionProxy(communicationManager);
        _networkNode = networkNode;
    }

    public override void Run()
    {
        const string strEnter = "Entering AssignUniqueIds";

        LoggableEventArgs.Levels lvl = LoggableEventArgs.Levels.Info;

        RaiseLog(strEnter, lvl);
        // The handler is attached before the call starts, so a completion raised during the call
        // is still received.
        _commissionProxy.CommissioningDone += EnOceanSetDoneEventHandler;

        // A true return means the result will arrive through CommissioningDone. A false return
        // means no event is expected, so the handler is detached and failure is reported
        // immediately.
        if (_commissionProxy.CommissionAllDevices())
        {
            return;
        }

        _commissionProxy.CommissioningDone -= EnOceanSetDoneEventHandler;
        RaiseDevicesFound(false);
    }

    private void EnOceanSetDoneEventHandler(object sender, CommissioningResultEventArgs e)
    {
        _commissionProxy.CommissioningDone -= EnOceanSetDoneEventHandler;
        var result = e.ResultStatus;
        // Any status other than Commissioned counts as failure and skips initialization.
        if (result != CommissioningStatus.Commissioned)
        {
            RaiseDevicesFound(false);
            return;
        }

        // Every commissioned device is mapped to true. A device listed twice would make
        // ToDictionary throw.
        var deviceIds = e.CommissionedDevices.ToDictionary(device => device, device => true);
        _commissionProxy.DeviceInitDone += EnOceanSetInitDoneEventhandler;
        _commissionProxy.InitAndIdentifyDevices(deviceIds, _networkNode);
    }

    private void EnOceanSetInitDoneEventhandler(object sender, EventArgs e)
    {
        _commissionProxy.DeviceInitDone -= EnOceanSetInitDoneEventhandler;
        RaiseDevicesFound(true);
    }
}
#endregion

#region DaliSelect
/// <summary>
/// Scans by random address and commissions what it finds, optionally limited to one communication
/// address given at construction.
/// </summary>
class CommissionByAddressActivity : DeviceFinder
{
    private readonly DaliDiscoverProxy _daliDiscoverProxy;
    private readonly NetworkNode _networkNode;
    private readonly byte? _communicationAddress;

    internal CommissionByAddressActivity(ICommunicationManager communicationManager, NetworkNode networkNode, byte? communicationAddress)
    {
        _daliDiscoverProxy = new DaliDiscoverProxy(communicationManager);
        _communicationAddress = communicationAddress;
        _networkNode = networkNode;
    }

    public override void Run()
    {
        const string strEnter = "Entering DaliSelect what means that we check if all processGears in the current net-tree are present or uncommissioned";

        LoggableEventArgs.Levels lvl = LoggableEventArgs.Levels.Info;

        RaiseLog(strEnter, lvl);
        _daliDiscoverProxy.ScanByRandomAddressAndCommissionDone += CheckForUncommissionedDevicesDone;
        // With an address, only that address is scanned. Without one, 0xFF is passed in its place.
        if (_communicationAddress != null)
        {
            _daliDiscoverProxy.ScanByRandomAddressAndCommission(_communicationAddress.Value);
            return;
        }

        _daliDiscoverProxy.ScanByRandomAddressAndCommission(0xFF);
    }

    private void CheckForUncommissionedDevicesDone(object sender, ScanByRandomAddressAndCommissionEventArgs e)
    {
        _daliDiscoverProxy.ScanByRandomAddressAndCommissionDone -= CheckForUncommissionedDevicesDone;

        // On success, the short addresses returned by the scan go straight to initialization.
        // Otherwise the scan result ends the chain with false.
        if (e.Success)
        {
            _daliDiscoverProxy.DeviceInitDone += DaliSetDone;
            _daliDiscoverProxy.InitAndIdentifyDevices(e.ShortAddresses, _networkNode);
            return;
        }

        RaiseDevicesFound(false);
    }

    private void DaliSetDone(object sender, EventArgs e)
    {
        _daliDiscoverProxy.DeviceInitDone -= DaliSetDone;
        RaiseDevicesFound(true);
    }
}
#endregion

#region DaliSingleDevice
/// <summary>
/// Scans for and commissions one device, then initializes only that device.
/// </summary>
class CodeLookup : DeviceFinder
{
    private readonly DaliDiscoverProxy _daliDiscoverProxy;
    private readonly NetworkNode _networkNode;

    public CodeLookup(ICommunicationManager communicationManager, NetworkNode networkNode)
    {
        _daliDiscoverProxy = new DaliDiscoverProxy(communicationManager);
        _networkNode = networkNode;
    }

    public override void Run()
    {
        const string strEnter = "Entering AssignUniqueIds";
        LoggableEventArgs.Levels lvl = LoggableEventArgs.Levels.Info;

        RaiseLog(strEnter, lvl);
        _daliDiscoverProxy.ScanSingleDeviceAndCommissionDone += OnScanSingleAndCommissionDone;
        _daliDiscoverProxy.ScanSingleDeviceAndCommission();
    }

    private void OnScanSingleAndCommissionDone(object sender, ScanSingleDeviceAndCommissionEventArgs e)
    {
        _daliDiscoverProxy.ScanSingleDeviceAndCommissionDone -= OnScanSingleAndCommissionDone;
        // A success without a short address is treated as failure, because there is no device to
        // initialize.
        if (e.Success && e.ShortAddress != null)
        {
            var shortAdressDictionary = new Dictionary<byte, bool>();

            // The single address is mapped to false, whereas the all-devices path maps each device
            // to true.
            shortAdressDictionary.Add(e.ShortAddress.Value, false);

            _daliDiscoverProxy.DeviceInitDone += DaliSingleSetDone;
            _daliDiscoverProxy.InitAndIdentifyDevices(shortAdressDictionary, _networkNode);
            return;
        }

        RaiseDevicesFound(false);
    }

    private void DaliSingleSetDone(object sender, EventArgs e)
    {
        _daliDiscoverProxy.DeviceInitDone -= DaliSingleSetDone;
        RaiseDevicesFound(true);
    }
}
#endregion
