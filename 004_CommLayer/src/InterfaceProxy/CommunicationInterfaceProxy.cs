/*
 * Switches on the power supply of the communication handler that matches a network node's type.
 * Nodes whose handler does not implement ICommunicationInterface are skipped without error.
 */
using CommLayerInterface;
using NetworkLayout;
using System;

namespace CommLayer.InterfaceProxy
{
    public class CommunicationInterfaceProxy
    {
        #region Members

        readonly ICommunicationManager _commManager;

        #endregion

        #region Constructor

        public CommunicationInterfaceProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        #endregion

        public void EnablePowerSupply(NetworkNode node)
        {
            // The handler is resolved on each call from the node's type, not from the manager's
            // current type.
            ICommHandler commHandler = _commManager.GetCommunicationHandler(CommTypeHelper.GetCommType(node.Type));

            if ((commHandler is ICommunicationInterface interfaceHandler))
            {
                interfaceHandler.SwitchPowerSupply(true);
            }
        }
    }
}
