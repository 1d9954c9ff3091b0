/*
 * Sets up the data for driver addressing and turns each request into an action for a node. The
 * constructor creates three DataTables in FeatureData, one per feature key: DmxAddress,
 * Personality and Grouping. Each reset, clear or apply method first empties the table for its key.
 * It then passes QueueAction a lambda that calls an abstract or virtual hook, together with that
 * key, a Read or Write status and the node. Range checks run before the table is cleared, so a
 * rejected value leaves the table untouched.
 */
using System;

using System.Data;

using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;



using FeatureDriverAddressing;
using FeatureGenerics;
using NetworkLayout;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;
using Utility.Types;


abstract class DriverAddressingScript : FeatureGenerics.Scripts.FeatureScript
{
    protected DriverAddressingScript(ICommunicationManager commManager) : base(commManager)
    {

        // The table name, its single int column and its FeatureData key are all the same
        // DmxAddress string.
        DataTable dmxAddress = new DataTable(FeatureSet.DriverAddressing.DmxAddress);
        {
            dmxAddress.Columns.Add(FeatureSet.DriverAddressing.DmxAddress, typeof(int));
        }
        this.FeatureData.Add(FeatureSet.DriverAddressing.DmxAddress, dmxAddress);

        DataTable personality = new DataTable(FeatureSet.DriverAddressing.Personality);
        {
            DataColumn personalityvalue = personality.Columns.Add(FeatureSet.DriverAddressing.Personality, typeof(byte));
        }
        this.FeatureData.Add(FeatureSet.DriverAddressing.Personality, personality);

        // Grouping is the only table with two columns, GroupSize and GroupAddress, matching the
        // two arguments of SetGroup.
        DataTable grouping = new DataTable(FeatureSet.DriverAddressing.Grouping);
        {
            DataColumn groupSize = grouping.Columns.Add(FeatureSet.DriverAddressing.GroupSize, typeof(int));
            grouping.Columns.Add(FeatureSet.DriverAddressing.GroupAddress, typeof(int));
        }
        this.FeatureData.Add(FeatureSet.DriverAddressing.Grouping, grouping);

    }
    internal void ResetDmxAddresses(NetworkNode node)
    {
        this.FeatureData[FeatureSet.DriverAddressing.DmxAddress].Clear();

        // A DMX reset is queued as a Read that calls OnNodeReset, which every subclass must
        // supply.
        this.QueueAction(() => OnNodeReset(node), FeatureSet.DriverAddressing.DmxAddress, ReadWriteStatus.Read, node);
    }

    internal void ResetPersonalities(NetworkNode node)
    {
        this.FeatureData[FeatureSet.DriverAddressing.Personality].Clear();

        // OnNodeRefreshed is virtual with an empty body, so unless a subclass overrides it the
        // queued action itself does nothing.
        this.QueueAction(() => OnNodeRefreshed(node), FeatureSet.DriverAddressing.Personality, ReadWriteStatus.Read, node);
    }

    internal void ClearGroupings(NetworkNode node)
    {
        this.FeatureData[FeatureSet.DriverAddressing.Grouping].Clear();

        this.QueueAction(() => OnNodeClear(node), FeatureSet.DriverAddressing.Grouping, ReadWriteStatus.Read, node);
    }

    internal void ApplyDmxAddress(int dmxAddress, NetworkNode node)
    {
        // Bounds are inclusive: 0 and the value of ConstantProvider.ck(3) both pass, and anything
        // outside throws ArgumentException before any state changes.
        if (dmxAddress < 0 || dmxAddress > ConstantProvider.ck(3))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.ch(12789), StringLookup.ch(12769)));
        }

        this.FeatureData[FeatureSet.DriverAddressing.DmxAddress].Clear();

        this.QueueAction(() => SetDmxAddress(dmxAddress, node), FeatureSet.DriverAddressing.DmxAddress, ReadWriteStatus.Write, node);
    }

    internal void ApplyPersonality(byte personality, NetworkNode node)
    {
        this.FeatureData[FeatureSet.DriverAddressing.Personality].Clear();

        this.QueueAction(() => OnPersonalityApplied(personality, node), FeatureSet.DriverAddressing.Personality, ReadWriteStatus.Write, node);
    }

    internal void ApplyGroup(int groupSize, int groupAddress, NetworkNode node)
    {
        if (groupSize < 0 || groupSize > ConstantProvider.ck(5))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.ch(12777), StringLookup.ch(12756)));
        }

        if (groupAddress < 0 || groupAddress > ConstantProvider.ck(5))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.ch(12762), StringLookup.ch(12756)));
        }

        // This runs after both bound checks, so the group address may equal the group size but not
        // exceed it; with groupSize 4, groupAddress 5 throws while groupAddress 4 or 0 passes.
        if (groupAddress > groupSize)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.ch(12744), groupAddress + StringLookup.ch(12589) + groupSize));
        }

        // Reached only after all three checks pass.
        this.FeatureData[FeatureSet.DriverAddressing.Grouping].Clear();

        this.QueueAction(() => SetGroup(groupSize, groupAddress, node), FeatureSet.DriverAddressing.Grouping, ReadWriteStatus.Write, node);
    }



    protected abstract void OnNodeReset(NetworkNode node);

    protected abstract void OnNodeClear(NetworkNode node);

    protected virtual void OnNodeRefreshed(NetworkNode node)
    {
    }

    protected abstract void SetDmxAddress(int dmxAddress, NetworkNode node);

    protected virtual void OnPersonalityApplied(byte personality, NetworkNode node)
    {
    }

    protected abstract void SetGroup(int groupSize, int groupAddress, NetworkNode node);

}
