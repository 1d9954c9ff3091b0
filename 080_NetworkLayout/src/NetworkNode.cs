/*
 * Models one node of a network tree: protocol type, name, state, support status, address, device
 * info, and two child lists, nodes and groups. Setters that change data, child adds, removes and
 * clears, and changes raised by a child or by the current address all go through
 * InvokeNodeChangedEvent, so one NodeChanged bubbles up through every subscribed ancestor.
 * SuspendEvents mutes it for batch updates, and ResumeEvents unmutes it and fires one catch-up
 * event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NetworkLayout
{
    public partial class NetworkNode
    {
        private readonly ProtocolType _type;

        /// <summary>
        /// Children held as nodes and as groups; each is subscribed to while held, so its
        /// NodeChanged re-raises this node's event.
        /// </summary>
        private readonly List<NetworkNode> _nodes;
        private readonly List<NetworkNode> _groups;

        private string _name;
        private NetworkState _state;
        private SupportStatus _supportStatus;
        private NetworkAddress _address;
        /// <summary>
        /// While false, InvokeNodeChangedEvent stays silent; SuspendEvents and ResumeEvents toggle
        /// it.
        /// </summary>
        private bool _fireEvents;

        /// <summary>
        /// A node of the given protocol with no name, no address and no children; until it is
        /// identified its info is a DefaultNodeInfo with an empty property table.
        /// </summary>
        public NetworkNode(ProtocolType type)
        {
            _nodes = new List<NetworkNode>();
            _groups = new List<NetworkNode>();

            _name = string.Empty;
            _state = NetworkState.Unknown;
            _address = new NullAddress();
            _fireEvents = true;

            _type = type;
            NodeInfo = new DefaultNodeInfo();
        }

        /// <summary>
        /// Copies another node's fields, sharing the same NodeInfo instance but building new lists
        /// of the same children; no child events are subscribed here, and the address is left null.
        /// </summary>
        public NetworkNode(NetworkNode node)
        {
            _nodes = new List<NetworkNode>();
            _groups = new List<NetworkNode>();

            _name = string.Empty;
            _state = NetworkState.Unknown;
            _address = new NullAddress();
            _fireEvents = true;

            _type = node.Type;
            NodeInfo = node.NodeInfo;
            SupportsMemoryBanks = node.SupportsMemoryBanks;
            _name = node.Name;
            _state = node.State;
            _groups = new List<NetworkNode>(node.Groups);
            _supportStatus = node.SupportStatus;
            _address = null;
            MemorybankType = node.MemorybankType;
            _nodes = new List<NetworkNode>(node.Nodes);
            SupportsSubMemoryBanks = node.SupportsSubMemoryBanks;
        }

        public event EventHandler NodeChanged;

        public ProtocolType Type
        {
            get { return _type; }
        }

        public bool SupportsMemoryBanks { get; set; }

        public bool SupportsSubMemoryBanks { get; set; }

        public MemorybankType MemorybankType { get; set; }

        public NetworkAddress Address
        {
            get { return _address; }
            // Rejects null and, for a different address, moves the AddressChanged subscription
            // from the old address to the new, so in-place changes to the address also raise
            // NodeChanged.
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
                if (_address != value)
                {
                    // The field can be null after the copy constructor, leaving nothing to
                    // unsubscribe.
                    if (_address != null)
                    {
                        _address.AddressChanged -= Address_AddressChanged;
                    }

                    _address = value;
                    _address.AddressChanged += Address_AddressChanged;
                    InvokeNodeChangedEvent();
                }
            }
        }

        public INodeInfo NodeInfo { get; set; }

        public NetworkState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    InvokeNodeChangedEvent();
                }
            }
        }

        public SupportStatus SupportStatus
        {
            get { return _supportStatus; }
            // Unlike the other setters, this one raises NodeChanged even when the value is
            // unchanged.
            set
            {
                _supportStatus = value;
                InvokeNodeChangedEvent();
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    InvokeNodeChangedEvent();
                }
            }
        }

        public bool HasGroups
        {
            get { return _groups.Count > 0; }
        }

        public bool HasNodes { get { return _nodes.Count > 0; } }

        public IEnumerable<NetworkNode> Nodes
        {
            // A read-only view over the live list, so later adds and removes show through it;
            // Groups returns a snapshot copy instead.
            get { return _nodes.AsReadOnly(); }
        }

        public IEnumerable<NetworkNode> Groups
        {
            get { return _groups.ToList(); }
        }

        /// <summary>
        /// Returns a Property/Value table with a Name row first, followed by the rows of NodeInfo's
        /// table merged in by matching column names.
        /// </summary>
        public virtual DataTable GetProperties()
        {
            DataTable res = new DataTable();
            res.Columns.Add("Property", typeof(string));
            res.Columns.Add("Value", typeof(string));
            res.Rows.Add(Strings.Name, Name);
            res.Merge(NodeInfo.GetProperties());
            return res;
        }

        public void AddNode(NetworkNode subNode)
        {
            // A child already present is ignored, so it is never subscribed twice and no event
            // fires.
            if (!_nodes.Contains(subNode))
            {
                subNode.NodeChanged += subNode_NodeChanged;
                _nodes.Add(subNode);
                InvokeNodeChangedEvent();
            }
        }

        public void RemoveNode(NetworkNode subNode)
        {
            if (_nodes.Contains(subNode))
            {
                subNode.NodeChanged -= subNode_NodeChanged;
                _nodes.Remove(subNode);
                InvokeNodeChangedEvent();
            }
        }

        public void ClearNodes()
        {
            // Unsubscribes every child before clearing; NodeChanged fires even if the list was
            // already empty.
            foreach (NetworkNode node in Nodes)
            {
                node.NodeChanged -= subNode_NodeChanged;
            }

            _nodes.Clear();
            InvokeNodeChangedEvent();
        }

        public void AddGroup(NetworkNode subNode)
        {
            if (!_groups.Contains(subNode))
            {
                subNode.NodeChanged += subNode_NodeChanged;
                _groups.Add(subNode);
                InvokeNodeChangedEvent();
            }
        }

        public void RemoveGroup(NetworkNode subNode)
        {
            if (_groups.Contains(subNode))
            {
                subNode.NodeChanged -= subNode_NodeChanged;
                _groups.Remove(subNode);
                InvokeNodeChangedEvent();
            }
        }

        public void ClearGroups()
        {
            foreach (NetworkNode node in Groups)
            {
                node.NodeChanged -= subNode_NodeChanged;
            }

            _groups.Clear();
            InvokeNodeChangedEvent();
        }

        public override string ToString()
        {
            return Name;
        }

        public void SuspendEvents()
        {
            _fireEvents = false;
        }

        public void ResumeEvents()
        {
            _fireEvents = true;
            // Fires one NodeChanged on resume to cover changes made while suspended, even if there
            // were none.
            InvokeNodeChangedEvent();
        }
        /// <summary>
        /// Compares protocol type and name only, so same-named nodes with different addresses or
        /// children count as equal.
        /// </summary>
        public virtual bool IsEqual(NetworkNode node)
        {
            if (node.Type == _type && node.Name == _name)
            {
                return true;
            }
            return false;
        }

        protected void InvokeNodeChangedEvent()
        {
            if (NodeChanged != null && _fireEvents)
            {
                NodeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles NodeChanged from any child node or group and re-raises it on this node, so the
        /// change travels up the tree.
        /// </summary>
        void subNode_NodeChanged(object sender, EventArgs eventArgs)
        {
            InvokeNodeChangedEvent();
        }

        void Address_AddressChanged(object sender, EventArgs eventArgs)
        {
            InvokeNodeChangedEvent();
        }
    }
}
