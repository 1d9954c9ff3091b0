/*
 * Finds devices in two chained steps on one DiscoverProxy. Run starts discovery on the node, the
 * discovery callback starts identification, and the identification callback raises DevicesFound.
 * Each handler unsubscribes itself before the next step, so the proxy does not call it again
 * later.
 */
using CommLayer;
using CommLayerInterface;
using CommLayer.InterfaceProxy;
using NetworkLayout;

internal class DeviceStateCodes : DeviceFinder
{
    #region fields

    private readonly DiscoverProxy _discoverProxy;
    private readonly NetworkNode _networkNode;

    #endregion fields

    #region ctor

    internal DeviceStateCodes(ICommunicationManager communicationManager, NetworkNode networkNode)
    {
        this._discoverProxy = new DiscoverProxy(communicationManager);
        this._networkNode = networkNode;
    }

    #endregion ctor

    public override void Run()
    {
        _discoverProxy.DiscoveryDone += discoverProxy_DiscoveryDone;
        _discoverProxy.Discover(_networkNode);
    }

    private void discoverProxy_DiscoveryDone(object sender, DiscoverResultEventArgs e)
    {
        // The discovery result is not examined; identification starts whatever discovery reported.
        _discoverProxy.DiscoveryDone -= discoverProxy_DiscoveryDone;

        _discoverProxy.IdentifyDone += _discoverProxy_IdentifyDone;
        _discoverProxy.Identify(_networkNode);
    }

    private void _discoverProxy_IdentifyDone(object sender, IdentifyResultEventArgs e)
    {
        _discoverProxy.IdentifyDone -= _discoverProxy_IdentifyDone;

        // Success is reported only when the status equals ResourceAccess.GetIntValue(1). Any other
        // status gives false.
        if((int)e.Status == ResourceAccess.GetIntValue(1))
        {
            RaiseDevicesFound(true);
        }
        else
        {
            RaiseDevicesFound(false);
        }
    }
}
