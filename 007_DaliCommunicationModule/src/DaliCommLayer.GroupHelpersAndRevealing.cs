using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayerInterface;
using DaliCommunicationModule;
using IOLab.Generic;
using NetworkLayout;
using Utility;
using Utility.EventArgs;

namespace DaliCommunicationModule;

internal sealed partial class DaliCommLayer : ICommissioning, ICommunicationInterface, ICommHandler, IDisposable, ISniffer,
    ICommInitialization, IAddressing, IDaliDiscover, IDaliSettings, IGrouping, INodeProperties, IRevealing
{
    /// <summary>
    /// Builds one group node for each of the sixteen DALI groups, keyed by group number 0 to 15,
    /// each addressed by the group's short address.
    /// </summary>
    private Dictionary<int, NetworkNode> BuildNodeMap()
    {
        var groupDictionary = new Dictionary<int, NetworkNode>();
        for (var group = 0; group < 16; group++)
        {
            var groupNode = new NetworkNode(ProtocolType.Group)
            {
                Address = new DaliAddress(GroupNumberToShortAddress(group)),
                Name = $"{ResourceLoader.GetString(8271)}{group}"
            };
            groupDictionary.Add(@group, groupNode);
        }
        return groupDictionary;
    }

    /// <summary>
    /// Returns null when no group in the network carries the short address of the given group
    /// number; groups without a DaliAddress are skipped.
    /// </summary>
    private NetworkNode FindGroupNode(NetworkNode network, int groupNumber)
    {
        NetworkNode selectedGroup = null;

        foreach (var groupNode in network.Groups)
        {
            if (!(groupNode.Address is DaliAddress group)) continue;
            if (group.Address != GroupNumberToShortAddress(groupNumber)) continue;
            selectedGroup = groupNode;
            break;
        }

        return selectedGroup;
    }

    /// <summary>
    /// Blocks on the task result; true only when the bus call yields zero.
    /// </summary>
    private bool AddDeviceToGroup(DaliAddress deviceAddress, DaliAddress groupAddress)
    {
        return (int)_comm.AddToGroup(deviceAddress.Address, ShortAddressToGroupNumber(groupAddress.Address))
            .Result == 0;
    }

    /// <summary>
    /// Blocks on the task result; true only when the bus call yields zero.
    /// </summary>
    private bool RemoveDeviceFromGroup(DaliAddress deviceAddress, DaliAddress groupAddress)
    {
        return (int)_comm.RemoveFromGroup(deviceAddress.Address, ShortAddressToGroupNumber(groupAddress.Address))
            .Result == 0;
    }

    /// <summary>
    /// Throws when the address is not a DaliAddress.
    /// </summary>
    private int GetGroupNumber(NetworkNode node)
    {
        if (!(node.Address is DaliAddress network))
        {
            throw new ArgumentNullException();
        }
        return ShortAddressToGroupNumber(network.Address);
    }

    /// <summary>
    /// Queries groups 0 to 15 in order and stops at the first whose reply equals the looked-up
    /// constant, so the lowest matching group wins; on no match the out value is 0 and the result
    /// false.
    /// </summary>
    private bool TryGetGroupNumber(out int groupNumber)
    {
        for (var group = 0; group < 16; group++)
        {
            var addr = GroupNumberToShortAddress(group);
            var result = _comm.CommandSend(addr, DaliCommand.ReadGroup, 0);
            if ((int)result.Result != ConstantLookup.GetIntEntry(11)) continue;
            groupNumber = group;
            return true;
        }
        groupNumber = 0;
        return false;
    }

    private bool IsDeviceNode(NetworkNode node)
    {
        return node is DeviceNode;
    }

    /// <summary>
    /// Accepts only group addresses, GROUP_0_ADDRESS to GROUP_15_ADDRESS; any other value or
    /// address type yields false.
    /// </summary>
    private bool HasValidDaliAddress(NetworkNode node)
    {
        if (!(node.Address is DaliAddress group))
            return false;

        if (group.Address < GROUP_0_ADDRESS)
            return false;

        if (group.Address <= GROUP_15_ADDRESS)
            return true;

        return false;
    }

    private bool IsRevealable(NetworkNode node)
    {
        if (node == null)
            return false;
        return node.Type == ProtocolType.Group && node.Address is DaliAddress;
    }

    /// <summary>
    /// Compare-and-swap loops let subscribers be added or removed from several threads without a
    /// lock; the loop retries when another thread changed the handler between the read and the
    /// swap.
    /// </summary>
    public event EventHandler<EventArgs> NodePropertiesChanged
    {
        add
        {
            EventHandler<EventArgs> prevHandler;
            EventHandler<EventArgs> newHandler;
            do
            {
                prevHandler = nodePropertiesChangedHandler;
                newHandler = (EventHandler<EventArgs>)Delegate.Combine(prevHandler, value);
            } while (Interlocked.CompareExchange(ref nodePropertiesChangedHandler, newHandler, prevHandler) != prevHandler);
        }
        remove
        {
            EventHandler<EventArgs> prevHandler;
            EventHandler<EventArgs> newHandler;
            do
            {
                prevHandler = nodePropertiesChangedHandler;
                newHandler = (EventHandler<EventArgs>)Delegate.Remove(prevHandler, value);
            } while (Interlocked.CompareExchange(ref nodePropertiesChangedHandler, newHandler, prevHandler) != prevHandler);
        }
    }

    public string GetUniqueChipId(NetworkNode node)
    {
        return string.Empty;
    }

    /// <summary>
    /// Requires both a group-typed node with a DaliAddress and an exact DeviceNode runtime type, so
    /// derived types are excluded.
    /// </summary>
    public bool SupportsPropertyReading(NetworkNode node)
    { 
        return IsRevealable(node) && (node.GetType() == typeof (DeviceNode)); 
    }

    private void RaiseNodePropertiesChanged()
    {
        nodePropertiesChangedHandler?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Sends a blink to the node's address; returns false without bus traffic when the node cannot
    /// be revealed.
    /// </summary>
    public bool Reveal(NetworkNode node)
    {
        if (!SupportsRevealing(node)) return false;
        if (!(node.Address is DaliAddress network)) return false;
        _comm.Blink(network.Address);
        return true;
    }

    public bool SupportsRevealing(NetworkNode node)
    {
        return IsRevealable(node);
    }
    #region Events
    private void RaiseGroupsQueried(bool result)
    {
        groupsQueriedHandler?.Invoke(this, new ResultEventArgs(result));
    }
    private void RaiseDeviceAddedToGroup(bool result)
    {
        deviceAddedToGroupHandler?.Invoke(this, new ResultEventArgs(result));
    }

    private void RaiseDeviceRemovedFromGroup(bool result)
    {
        deviceRemovedFromGroupHandler?.Invoke(this, new ResultEventArgs(result));
    }

    private void RaiseGroupRemoved(bool result)
    {
        groupRemovedHandler?.Invoke(this, new ResultEventArgs(result));
    }
    #endregion
}
