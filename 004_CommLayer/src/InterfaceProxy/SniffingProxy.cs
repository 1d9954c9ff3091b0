/*
 * Starts and stops sniffing on the communication handler for a chosen protocol, and relays each
 * captured data event to this proxy's subscribers with the proxy as sender. StartSniffing stores
 * the handler it finds, so StopSniffing can unsubscribe from and stop that same handler.
 */
using System;
using NetworkLayout;
using CommLayerInterface;

namespace CommLayer.InterfaceProxy
{
    public class SniffingProxy
    {
        private readonly ICommunicationManager _commManager;
        private ISniffer _sniffer;

        public SniffingProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        #region Event Handlers and Events

        public event EventHandler<SniffingDataEventArgs> SniffingDataEvent;

        #endregion Event Handlers and Events

        /// <summary>
        /// Returns false without subscribing when the protocol cannot sniff. Each successful call
        /// adds a subscription, which StopSniffing removes.
        /// </summary>
        public bool StartSniffing(ProtocolType type)
        {
            _sniffer = _commManager.GetCommunicationHandler(type) as ISniffer;
            if (_sniffer == null)
                return false;
            _sniffer.SniffingDataEvent += _NotifySniffingData;
            _sniffer.StartSniffer();
            return true;
        }

        /// <summary>
        /// Acts on the sniffer stored by the most recent StartSniffing call, and that call must
        /// have returned true.
        /// </summary>
        public void StopSniffing()
        {
            _sniffer.SniffingDataEvent -= _NotifySniffingData;
            _sniffer.StopSniffer();
        }

        private void _NotifySniffingData(object sender, SniffingDataEventArgs eventArgs)
        {
            SniffingDataEvent?.Invoke(this, eventArgs);
        }
    }
}
