/*
 * Forwards requests to reset all addresses, reset one address or set one address to the
 * communication handler that the communication manager returns for the node's type. It then relays
 * the handler's boolean result through the proxy's own events. Each request method casts the
 * handler to IAddressing; if that fails, it raises its own event with false straight away.
 * Otherwise it subscribes a private handler to the matching handler event and then starts the
 * operation. That private handler unsubscribes itself when called and re-raises the result with
 * this proxy as sender. Subscribe to the proxy's events before calling a request method, because a
 * failure can be reported before the method returns.
 */
using System;
using CommLayerInterface;
using NetworkLayout;
using Utility.EventArgs;

namespace CommLayer.InterfaceProxy
{
    public class AddressingProxy
    {
        #region Fields

        /// <summary>
        /// Looks up the handler for each node type; it is the only state the proxy keeps between
        /// calls.
        /// </summary>
        private readonly ICommunicationManager _commManager;

        #endregion

        #region Events

        public event EventHandler<ResultEventArgs> AllAddressesReset;

        public event EventHandler<ResultEventArgs> AddressReset;

        public event EventHandler<ResultEventArgs> AddressSet;

        #endregion

        #region Constructor

        public AddressingProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        #endregion

        #region Methods

        public void ResetAllAddresses(NetworkNode rootNode)
        {
            var commHandler = _commManager.GetCommunicationHandler(rootNode.Type);

            // The as cast yields null both for a handler without IAddressing and for a null
            // handler, so either case becomes a false result rather than an exception.
            var addressingHandler = commHandler as IAddressing;
            if (addressingHandler == null)
            {
                OnAllAddressesReset(false);
                return;
            }

            // Subscribing before the call lets a handler that completes synchronously still reach
            // this proxy.
            addressingHandler.AllAddressesReset += AddressingHandler_AllAddressesReset;
            addressingHandler.ResetAllAddresses(rootNode);
        }

        public void ResetAddress(NetworkNode nodeToReset)
        {
            var commHandler = _commManager.GetCommunicationHandler(nodeToReset.Type);

            var addressingHandler = commHandler as IAddressing;
            if (addressingHandler == null)
            {
                OnAddressReset(false);
                return;
            }

            addressingHandler.AddressReset += AddressingHandler_AddressReset;
            addressingHandler.ResetAddress(nodeToReset);
        }

        public void SetAddress(NetworkNode nodeToSet, NetworkAddress addressToSet)
        {
            var commHandler = _commManager.GetCommunicationHandler(nodeToSet.Type);

            var addressingHandler = commHandler as IAddressing;
            if (addressingHandler == null)
            {
                OnAddressSet(false);
                return;
            }

            addressingHandler.AddressSet += AddressingHandler_AddressSet;
            addressingHandler.SetAddress(nodeToSet, addressToSet);
        }

        #endregion

        #region Event Handlers

        private void AddressingHandler_AllAddressesReset(object sender, ResultEventArgs e)
        {
            // The sender must be the IAddressing handler, because the subscription is removed
            // through it.
            var addressingHandler = sender as IAddressing;
            if (addressingHandler == null)
                throw new InvalidCastException(Strings.NotImplementedAddressing);

            // Removing the subscription here means one completion produces one proxy event per
            // request.
            addressingHandler.AllAddressesReset -= AddressingHandler_AllAddressesReset;
            OnAllAddressesReset(e.Result);
        }

        private void AddressingHandler_AddressReset(object sender, ResultEventArgs e)
        {
            var addressingHandler = sender as IAddressing;
            if (addressingHandler == null)
                throw new InvalidCastException(Strings.NotImplementedAddressing);

            addressingHandler.AddressReset -= AddressingHandler_AddressReset;
            OnAddressReset(e.Result);
        }

        private void AddressingHandler_AddressSet(object sender, ResultEventArgs e)
        {
            var addressingHandler = sender as IAddressing;
            if (addressingHandler == null)
                throw new InvalidCastException(Strings.NotImplementedAddressing);

            addressingHandler.AddressSet -= AddressingHandler_AddressSet;
            OnAddressSet(e.Result);
        }

        #endregion

        #region Event Methods

        private void OnAllAddressesReset(bool result)
        {
            // With no subscribers, the result is discarded.
            AllAddressesReset?.Invoke(this, new ResultEventArgs(result));
        }

        private void OnAddressReset(bool result)
        {
            AddressReset?.Invoke(this, new ResultEventArgs(result));
        }

        private void OnAddressSet(bool result)
        {
            AddressSet?.Invoke(this, new ResultEventArgs(result));
        }

        #endregion
    }
}
