/*
 * Manages DALI group membership for network nodes, keeping the in-memory node tree in step with
 * commands sent through _comm. Each public operation first checks its nodes with IsRevealable,
 * IsDeviceNode and HasValidDaliAddress, then sends the bus command, and changes a group node's
 * member list when that command succeeds. QueryGroups rebuilds a network's whole set of groups by
 * asking each device for its membership bytes. RemoveGroup hands the per-device removals to a
 * background thread and reports the outcome later through the GroupRemoved event. Other outcomes
 * are reported through the RaiseGroupsQueried, RaiseDeviceAddedToGroup and
 * RaiseDeviceRemovedFromGroup helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetworkLayout;
using CommLayerInterface;
using Utility.Types;
using System.Threading;

namespace DaliCommunicationModule;

internal sealed partial class DaliCommLayer:IGrouping
{
    #region Event

    /// <summary>
    /// Event raised when a <see cref="GroupNode" /> had been removed.
    /// </summary>
    public event EventHandler<Utility.EventArgs.ResultEventArgs> GroupRemoved
    {
        // Handlers are kept in the groupRemovedHandler delegate field; SyncGroupMembership reports
        // the removal result through RaiseGroupRemoved.
        add { groupRemovedHandler += value; }
        remove { groupRemovedHandler -= value; }
    }

    #endregion
    #region Tecnical Function
    #region Group

    /// <inheritdoc />
    public bool QueryGroupsAllowed(NetworkNode node)
    {
        return IsRevealable(node);
    }

    /// <inheritdoc />
    public bool QueryGroups(NetworkNode node)
    {
        if (!QueryGroupsAllowed(node))
        {
            return false;
        }

        // LoadDeviceGroups replaces the node's groups with the ones read from the devices; the
        // queried event is raised with its result, whether true or false.
        var result = LoadDeviceGroups(node);
        RaiseGroupsQueried(result);
        return result;
    }

    public bool AddToNewGroup(NetworkNode network, NetworkNode node, GroupType type)
    {
        if (!IsRevealable(node))
            return false;

        if (!IsRevealable(network))
            return false;

        if (!IsDeviceNode(node))
            return false;

        // TryGetGroupNumber supplies the number of the group to use, and FindGroupNode looks up
        // the matching group node under network; without that node there is no address to send.
        if (!TryGetGroupNumber(out int group))
            return false;

        var groupNode = FindGroupNode(network, group);

        if (null == groupNode)
            return false;

        // The device is added to groupNode's member list when the bus command succeeds, so a
        // refused command leaves the model unchanged.
        var result = AddDeviceToGroup(node.Address as DaliAddress, groupNode.Address as DaliAddress);

        if (result)
            groupNode.AddNode(node);

        RaiseDeviceAddedToGroup(result);
        return true;
    }
    
    /// <inheritdoc />
    public bool AddToGroup(NetworkNode node, NetworkNode group)
    {
        if (!IsRevealable(node))
            return false;

        if (!IsRevealable(group))
            return false;

        if (!IsDeviceNode(node))
            return false;

        if (!HasValidDaliAddress(group))
            return false;

        var result = AddDeviceToGroup(node.Address as DaliAddress, group.Address as DaliAddress);
        if (result)
            group.AddNode(node);
        RaiseDeviceAddedToGroup(result);
        return result;
    }

    /// <inheritdoc />
    public bool RemoveFromGroup(NetworkNode node, NetworkNode group)
    {
        if (!IsRevealable(node))
            return false;

        if (!IsDeviceNode(node))
            return false;

        if (!IsRevealable(group))
            return false;

        if (!HasValidDaliAddress(group))
            return false;

        // Membership is checked in the model before any bus command, so a node that the model does
        // not list in this group is rejected without contacting the device.
        if (!group.Nodes.Contains(node))
            return false;

        var result = RemoveDeviceFromGroup(node.Address as DaliAddress, group.Address as DaliAddress);
        if (result)
            group.RemoveNode(node);            

        RaiseDeviceRemovedFromGroup(result);
        return true;
    }

    /// <inheritdoc />
    public bool MoveToGroup(NetworkNode node, NetworkNode originGroup, NetworkNode destinationGroup)
    {
        if (!IsRevealable(node))
            return false;

        if (!IsRevealable(originGroup))
            return false;

        if (!IsRevealable(destinationGroup))
            return false;

        if (!IsDeviceNode(node))
            return false;

        if (!HasValidDaliAddress(originGroup))
            return false;

        if (!HasValidDaliAddress(destinationGroup))
            return false;

        // Two group nodes with the same group number address the same DALI group, so a move
        // between them is refused.
        if (GetGroupNumber(originGroup) == GetGroupNumber(destinationGroup))
            return false;

        if (!originGroup.Nodes.Contains(node))
            return false;

        if (destinationGroup.Nodes.Contains(node))
            return false;

        // Removal comes first; if it fails, both groups stay as they were. If the later add fails,
        // the node has already left originGroup and is in neither group's list.
        var result = RemoveDeviceFromGroup(node.Address as DaliAddress, originGroup.Address as DaliAddress);

        if (!result)
            return false;

        originGroup.RemoveNode(node);            
        result = AddDeviceToGroup(node.Address as DaliAddress, destinationGroup.Address as DaliAddress);
        if (result)
            destinationGroup.AddNode(node);            

        RaiseDeviceAddedToGroup(result);
        return result;
    }

    /// <inheritdoc />
    public bool RemoveGroup(NetworkNode network, NetworkNode group)
    {
        if (!IsRevealable(network))
            return false;

        if (!IsRevealable(group))
            return false;

        if (!HasValidDaliAddress(group))
            return false;

        if (!network.Groups.Contains(group))
            return false;

        // A group with no member nodes returns false here and no removal thread is started.
        if (!group.Nodes.Any())
            return false;

        var devices = new List<DeviceNode>();
        bool result = true;

        // Every member must be a DeviceNode with a DaliAddress; the first one that is not stops
        // the scan, and no bus commands are sent for any of them.
        foreach (NetworkNode n in group.Nodes)
        {
            var deviceNode = n as DeviceNode;

            if (!IsDeviceNode(deviceNode))
            {
                result = false;
                break;
            }

            if (!(deviceNode is null) && (deviceNode.Address as DaliAddress) is null)
            {
                result = false;
                break;
            }

            devices.Add(deviceNode);
        }

        if (result)
        {
            // The per-device commands run on a new thread so this call returns at once; the return
            // value only reports that the checks passed, and the outcome arrives through
            // GroupRemoved.
            Thread thread = new Thread(() => SyncGroupMembership(group, devices));
            thread.Start();
        }

        return result;
    }        

    /// <inheritdoc />
    public void ClearGroups(NetworkNode network)
    {
    }

    /// <summary>
    /// Transforms the group index in a short address.
    /// </summary>
    /// <param name="groupNumber">The Dali control gear index.</param>
    /// <returns>A byte representing the Dali control gear short address.</returns>
    internal static byte GroupNumberToShortAddress(int groupNumber)
    {
        // Group index and short address differ by GROUP_0_ADDRESS; ShortAddressToGroupNumber
        // reverses this, so the two must stay in step.
        return (byte)(GROUP_0_ADDRESS + groupNumber);
    }

    /// <summary>
    /// Transforms the group short address in an index.
    /// </summary>
    /// <param name="shortAddress">The Dali control gear short address.</param>
    /// <returns>The index of the Dali control gear.</returns>
    internal static int ShortAddressToGroupNumber(byte shortAddress)
    {
        return shortAddress - GROUP_0_ADDRESS;
    }

    private void SyncGroupMembership(NetworkNode group, IEnumerable<DeviceNode> devices)
    {
        bool result = true;

        var groupAddress = group.Address as DaliAddress;

        if (null != groupAddress)
        {
            // Converts the group's short address back into the group index that
            // _comm.RemoveFromGroup takes.
            int groupIndex = ShortAddressToGroupNumber(groupAddress.Address);

            foreach (var device in devices)
            {
                var deviceAddress = (device as NetworkNode).Address as DaliAddress;
                if (null == deviceAddress)
                    continue;

                // A device whose address text matches the group control gear type is skipped and
                // marks the whole removal as failed.
                if (deviceAddress.ToString() == Dali.DeviceType.GROUP_CONTROL_GEAR.ToString())
                {
                    result = false;
                    continue;
                }

                // A result code of 0 counts as success; the device leaves the model group only
                // then, and one failure turns the overall result false while the other devices are
                // still processed.
                var r = _comm.RemoveFromGroup(deviceAddress.Address, groupIndex);
                var removed = (int)r.Result == 0;
                result &= removed;
                if (removed)
                    group.RemoveNode(device);
            }
        }

        RaiseGroupRemoved(result);
    }

    private bool LoadDeviceGroups(NetworkNode rootNode)
    {
        // Events are held back while groups are rebuilt and resumed in the finally block, even if
        // an exception is thrown.
        rootNode.SuspendEvents();
        try
        {

        // BuildNodeMap supplies group nodes keyed by group number, which the membership bits below
        // index directly.
        var allGroups = BuildNodeMap();
        bool result = true;

        foreach (NetworkNode node in rootNode.Nodes)
        {
            // A device without a DaliAddress makes the result false but does not stop the scan of
            // the remaining nodes.
            if (node is DeviceNode && !(node.Address is DaliAddress))
            {
                result = false;
            }
            else if (node is DeviceNode)
            {
                var type = (byte)0; //Query Groups of Dali Devices

                var deviceAddress = (node.Address as DaliAddress).Address;
                // Three bytes give 24 bits; the two commands fill only the first two bytes, so
                // bits 16 to 23 stay zero. A failed query leaves its byte at zero, as if the
                // device were in none of those eight groups.
                var param = new byte[3];
                var response = _comm.CommandSend(deviceAddress, 0xc0, type);
                if (0 == (int)response.Result)
                {
                    param[0] = response.Data[0];
                }
                result &= (int)response.Result == 0;
                response = _comm.CommandSend(deviceAddress, 0xc1, type);
                if (0 == (int)response.Result)
                {
                    param[1] = response.Data[0];
                }
                result &= (int)response.Result == 0;

                // BitArray reads each byte from its lowest bit, so param[0] = 0x05 and param[1] =
                // 0x01 set bits 0, 2 and 8, adding the node to groups 0, 2 and 8.
                var device = new BitArray(param);

                int groupNumber = 0;
                foreach (bool isInGroup in device)
                {
                    if (isInGroup)
                        allGroups[groupNumber].AddNode(node);
                    groupNumber++;
                }
            }

            // On cancellation the scan stops early, but the groups found so far still replace the
            // existing ones below.
            if (_cancellationToken.IsCancellationRequested)
                break;
        }

        // Old groups are cleared and every group from the map is added back, including groups that
        // got no members.
        rootNode.ClearGroups();

        foreach (NetworkNode group in allGroups.Values)
        {
            rootNode.AddGroup(group);
        }

        return result;
        }
        finally
        {
            rootNode.ResumeEvents();
        }
    }

    #endregion

    #endregion
}
