/*
 * Relays a network status check to the DALI settings handler of the manager's current
 * communication type. It reports the result through this object's own event. The handler is
 * resolved once, at construction, and each check attaches a one-shot subscription to the handler's
 * completion event.
 */
using System;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer.InterfaceProxy
{
    public class DaliSettingsProxy
    {
        private readonly IDaliSettings _daliSettings;

        public DaliSettingsProxy(ICommunicationManager commManager)
        {
            var commHandler = commManager.GetCommunicationHandler(commManager.CurrentCommType);
            // The cast gives null when the handler does not implement IDaliSettings; a check then
            // does nothing and NetworkStatusChecked is never raised.
            _daliSettings = commHandler as IDaliSettings;
        }

        public event EventHandler<NetworkStatusEventArgs> NetworkStatusChecked;

        public void CheckNetworkSatus(NetworkNode node)
        {
            if (!(_daliSettings is null))
            {
                // Subscribing before starting the check means a completion raised during
                // CheckNetworkStatus itself is still caught.
                _daliSettings.NetworkStatusCheckDone += _daliSettings_NetworkStatusCheckDone;
                _daliSettings.CheckNetworkStatus(node);
            }
        }

        private void _daliSettings_NetworkStatusCheckDone(object sender, NetworkStatusEventArgs e)
        {
            if (!(_daliSettings is null))
            {
                // Detaching here keeps each subscription one-shot, so a later completion is only
                // relayed if a new check subscribed again.
                _daliSettings.NetworkStatusCheckDone -= _daliSettings_NetworkStatusCheckDone;
                NetworkStatusCheckedFired(e.Result);
            }
        }

        private void NetworkStatusCheckedFired(Result result)
        {
            if (!(NetworkStatusChecked is null))
            {
                NetworkStatusChecked(this, new NetworkStatusEventArgs(result));
            }
        }
    }
}
