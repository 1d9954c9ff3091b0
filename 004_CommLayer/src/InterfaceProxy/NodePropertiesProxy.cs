/*
 * Forwards node property requests to the communication handler for the node's protocol type, and
 * looks that handler up from the communication manager on every call. ReadNodeProperties
 * subscribes to the handler's change event before it starts the read. The first change
 * notification then unsubscribes and is raised again to this proxy's own listeners, so each read
 * forwards at most one notification.
 */
using System;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer.InterfaceProxy
{
    public class NodePropertiesProxy
    {
        private readonly ICommunicationManager _commManager;
        /// <summary>
        /// Holds the handler from the latest ReadNodeProperties or GetUniqueChipId call, and the
        /// change handler unsubscribes from whichever handler is stored here.
        /// </summary>
        private INodeProperties _nodeProperties;

        public NodePropertiesProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;            
        }

        #region Event Handling

        public event EventHandler<EventArgs> NodePropertiesChanged;

        #endregion Event Handling

        public void ReadNodeProperties(NetworkNode node)
        {
            _nodeProperties = _commManager.GetCommunicationHandler(node.Type) as INodeProperties;
            if (_nodeProperties == null)
                throw new InvalidOperationException(string.Format(Strings.FeatureNotSupported, Strings.NodePropertiesFeature));
            // Subscribing before the read means a notification raised during the read itself is
            // not missed.
            _nodeProperties.NodePropertiesChanged += _nodeProperties_NodePropertiesChanged;
            _nodeProperties.ReadNodeProperties(node);
        }

        public string GetUniqueChipId(NetworkNode node)
        {
            _nodeProperties = _commManager.GetCommunicationHandler(node.Type) as INodeProperties;
            if (_nodeProperties == null)
                throw new InvalidOperationException(string.Format(Strings.FeatureNotSupported, Strings.NodePropertiesFeature));
            return _nodeProperties.GetUniqueChipId(node);
        }

        public bool SupportsPropertyReading(NetworkNode node)
        {
            var commHandler = _commManager.GetCommunicationHandler(node.Type) as INodeProperties;
            // Returns false instead of throwing when the protocol lacks the feature, so callers
            // can check support before reading.
            return commHandler != null && commHandler.SupportsPropertyReading(node);
        }

        #region Private Methods

        private void _NodePropertiesChanged()
        {
            NodePropertiesChanged?.Invoke(this, new EventArgs());
        }

        #endregion Private Methods

        #region Event Handlers

        void _nodeProperties_NodePropertiesChanged(object sender, EventArgs e)
        {
            _nodeProperties.NodePropertiesChanged -= _nodeProperties_NodePropertiesChanged;
            _NodePropertiesChanged();
        }

        #endregion Event Handlers
    }
}
