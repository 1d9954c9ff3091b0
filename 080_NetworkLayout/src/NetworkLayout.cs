/*
 * Holds a tree of network nodes under a fixed root named with Strings.NETWORK, and tracks which
 * node is selected, starting with the root.
 */
using System;

namespace NetworkLayout
{
    public class NetworkLayout
    {
        private readonly NetworkNode _network;
        private NetworkNode _selectedNode;

        public NetworkLayout(ProtocolType type)
        {
            // The root is built once from the protocol type and cannot be replaced, since the
            // field is readonly.
            _network = new NetworkNode(type);
            _network.Name = Strings.NETWORK;
            _selectedNode = _network;
        }

        public event EventHandler SelectedNodeChanged;

        public NetworkNode SelectedNode
        {
            get
            {
                return _selectedNode;
            }

            set
            {
                // SelectedNodeChanged fires only when the assigned node differs from the current
                // one; null is not rejected.
                if (_selectedNode != value)
                {
                    _selectedNode = value;
                    InvokeSelectedNodeChanged();
                }
            }
        }

        public NetworkNode Root
        {
            get
            {
                return _network;
            }
        }

        private void InvokeSelectedNodeChanged()
        {
            if (SelectedNodeChanged == null)
            {
                return;
            }

            SelectedNodeChanged(this, new EventArgs());
        }
    }
}
