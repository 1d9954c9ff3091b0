/*
 * Forwards grouping requests on network nodes (query, add, move, remove, clear) to the
 * communication handler that the manager returns for the node's type, but only if that handler
 * implements IGrouping. Before each call that reports a result, the proxy subscribes to the
 * matching completion event on that handler. It detaches on the first notification and re-raises
 * the boolean result as its own event, with itself as sender. All methods share the single
 * _grouping field, which each call overwrites with the handler it resolves.
 */
using System;
using CommLayerInterface;
using NetworkLayout;
using Utility.EventArgs;

namespace CommLayer.InterfaceProxy
{
    public class GroupingProxy
    {
        private readonly ICommunicationManager _commManager;
        /// <summary>
        /// Holds the handler resolved by the latest call; the completion callbacks unsubscribe from
        /// whatever handler this holds when they run, not necessarily the one they were attached
        /// to.
        /// </summary>
        private IGrouping _grouping;

        public GroupingProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        public event EventHandler<ResultEventArgs> GroupsQueried;
        public event EventHandler<ResultEventArgs> DeviceAddedToGroup;
        public event EventHandler<ResultEventArgs> DeviceRemovedFromGroup;
        public event EventHandler<ResultEventArgs> GroupRemoved;

        /// <summary>
        /// A null node, or a handler that is not IGrouping, yields false without asking the
        /// handler; as a side effect the resolved handler is stored in _grouping.
        /// </summary>
        public bool QueryGroupsAllowed(NetworkNode node)
        {
            if (node == null)
                return false;

            ICommHandler handler = _commManager.GetCommunicationHandler(node.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return false;

            return _grouping.QueryGroupsAllowed(node);
        }

        public bool QueryGroups(NetworkNode node)
        {
            // Relies on QueryGroupsAllowed having just set _grouping; unlike the other operations,
            // refusal here throws instead of returning false.
            if (!QueryGroupsAllowed(node))
                throw new NotSupportedException(Strings.PROTOCOL_UNSUPPORTED);

            // Subscribing before the call means a result raised synchronously from inside
            // QueryGroups is still caught.
            _grouping.GroupsQueried += OnGroupsQueried;

            return _grouping.QueryGroups(node);
        }

        public bool AddToNewGroup(NetworkNode network, NetworkNode device, GroupType type)
        {
            // Network and device must share a node type, since one handler is picked by type for
            // both.
            if (network.Type != device.Type)
                return false;

            ICommHandler handler = _commManager.GetCommunicationHandler(device.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return false;

            _grouping.DeviceAddedToGroup += EADeviceAddedToGroup;

            return _grouping.AddToNewGroup(network, device, type);
        }

        public bool AddToGroup(NetworkNode device, NetworkNode group)
        {
            if (device.Type != group.Type)
                return false;

            ICommHandler handler = _commManager.GetCommunicationHandler(device.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return false;

            _grouping.DeviceAddedToGroup += EADeviceAddedToGroup;

            return _grouping.AddToGroup(device, group);
        }

        public bool RemoveFromGroup(NetworkNode node, NetworkNode group)
        {
            if (node.Type != group.Type)
                return false;

            ICommHandler handler = _commManager.GetCommunicationHandler(node.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return false;

            _grouping.DeviceRemovedFromGroup += EADeviceRemovedFromGroup;

            return _grouping.RemoveFromGroup(node, group);
        }

        public bool MoveToGroup(NetworkNode node, NetworkNode originGroup, NetworkNode destinationGroup)
        {
            // All three nodes must have the same type; for example, a matching node and origin
            // group with a destination of another type returns false before any handler is
            // resolved.
            if (node.Type != originGroup.Type || originGroup.Type != destinationGroup.Type)
                return false;

            ICommHandler handler = _commManager.GetCommunicationHandler(node.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return false;

            // A move reports completion through the DeviceAddedToGroup event, not a separate move
            // event.
            _grouping.DeviceAddedToGroup += EADeviceAddedToGroup;

            return _grouping.MoveToGroup(node, originGroup, destinationGroup);
        }

        public bool RemoveGroup(NetworkNode network, NetworkNode group)
        {
            // Only this operation checks for null arguments explicitly.
            if (network == null || group == null)
                throw new ArgumentNullException(Strings.NODES_NULL);

            if (network.Type != group.Type)
                return false;

            ICommHandler handler = _commManager.GetCommunicationHandler(network.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return false;

            _grouping.GroupRemoved += EAGroupRemoved;

            return _grouping.RemoveGroup(network, group);
        }

        /// <summary>
        /// Gives no return value and raises no event; an unsupported handler is silently ignored.
        /// </summary>
        public void ClearGroups(NetworkNode network)
        {
            ICommHandler handler = _commManager.GetCommunicationHandler(network.Type);
            _grouping = handler as IGrouping;

            if (_grouping == null)
                return;

            _grouping.ClearGroups(network);
        }

        /// <summary>
        /// Detaches itself, so each subscription made in QueryGroups forwards at most one
        /// notification.
        /// </summary>
        private void OnGroupsQueried(object sender, ResultEventArgs args)
        {
            if (_grouping != null)
            {
                _grouping.GroupsQueried -= OnGroupsQueried;

                // Only the single-argument overload takes one parameter, so this calls the raising
                // method rather than recursing.
                OnGroupsQueried(args.Result);
            }
        }

        private void EADeviceAddedToGroup(object sender, ResultEventArgs args)
        {
            if (_grouping != null)
            {
                _grouping.DeviceAddedToGroup -= EADeviceAddedToGroup;

                EADeviceAddedToGroup(args.Result);
            }
        }

        private void EADeviceRemovedFromGroup(object sender, ResultEventArgs args)
        {
            if (_grouping != null)
            {
                _grouping.DeviceRemovedFromGroup -= EADeviceRemovedFromGroup;

                EADeviceRemovedFromGroup(args.Result);
            }
        }

        private void EAGroupRemoved(object sender, ResultEventArgs args)
        {
            if (_grouping != null)
            {
                _grouping.GroupRemoved -= EAGroupRemoved;

                EAGroupRemoved(args.Result);
            }
        }

        private void OnGroupsQueried(bool result)
        {
            // Copying the delegate to a local keeps a subscriber removed between the null check
            // and the call from causing a null invocation.
            EventHandler<ResultEventArgs> handler = GroupsQueried;
            if (handler == null)
                return;

            // Only the result is carried over; the other two constructor arguments are passed as
            // null.
            handler(this, new ResultEventArgs(result, null, null));
        }

        private void EADeviceAddedToGroup(bool result)
        {
            EventHandler<ResultEventArgs> handler = DeviceAddedToGroup;
            if (handler == null)
                return;

            handler(this, new ResultEventArgs(result, null, null));
        }

        private void EADeviceRemovedFromGroup(bool result)
        {
            EventHandler<ResultEventArgs> handler = DeviceRemovedFromGroup;
            if (handler == null)
                return;

            handler(this, new ResultEventArgs(result, null, null));
        }

        private void EAGroupRemoved(bool result)
        {
            EventHandler<ResultEventArgs> handler = GroupRemoved;
            if (handler == null)
                return;

            handler(this, new ResultEventArgs(result, null, null));
        }
    }
}
