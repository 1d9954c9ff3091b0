/*
 * Reads and writes a node's minimum dim level, dimming-enabled flag and dim-to-off values through
 * memory banks and command entries, each run as a queued action. The internal entry points clear
 * the matching FeatureData table and then call QueueAction with the work, a table key, a
 * ReadWriteStatus and the node. Writes unlock the bank, write and lock it again. Reads pass a
 * callback that turns reply bytes into table rows through AddMinDimLevelRow, AddEnabledRow or a
 * direct row add. Range bounds, bank numbers, offsets and lengths all come from VersionConstants.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;
using CommLayerInterface;
using FeatureGenerics;
using FeatureMinDimLevel1To10V;

/// <summary>
/// Reuses the base bank write and scaling but checks a different lower bound, el(0) instead of
/// el(8), and names a different resource key in its range error.
/// </summary>
class MinDimLevelValueSetter : MinDimLevelBankFeature
{
    public MinDimLevelValueSetter(ICommunicationManager commManager)
        : base(commManager)
    {

    }

    internal override void UpdateNodeAtLevel(int minDimLevel, NetworkNode node)
    {
        // Both bounds are inclusive. An out-of-range level throws before the table is cleared or
        // anything is queued, so earlier rows survive a rejected call.
        if (minDimLevel < VersionConstants.el(0) || minDimLevel > VersionConstants.el(6))
        {
            throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ResourceKeyTable.ei(29054), ResourceKeyTable.ei(29042)));
        }
        // The level is scaled here, before queueing, so the lambda captures the stored form.
        // Math.Round uses banker's rounding by default, so midpoints go to the even integer: 2.5
        // becomes 2 and 3.5 becomes 4.
        int minDimLevelData = (int)Math.Round(minDimLevel * VersionConstants.iv(0));
        // Clearing first means the table afterwards holds only rows produced by this queued
        // operation.
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel].Clear();
        // Across this file, writes pass status el(3) and reads pass el(4).
        QueueAction(() => ProcessNodeAtLevel(minDimLevelData, node), FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, (ReadWriteStatus)VersionConstants.el(3), node);
    }
}

[FeatureType(FeatureType.MODULE), FeatureLevel(FeatureLevel.OUTPUTS)]
class MinDimLevelBankFeature : NodeDimensionFeature
{
    public MinDimLevelBankFeature(ICommunicationManager commManager)
        : base(commManager)
    {

    }

    /// <summary>
    /// Reports the one bank this feature touches. It must name the same bank used by the read and
    /// write methods below.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)VersionConstants.el(7) };
    }

    internal override void UpdateNodeAtLevel(int minDimLevel, NetworkNode node)
    {
        if (minDimLevel < VersionConstants.el(8) || minDimLevel > VersionConstants.el(6))
        {
            throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ResourceKeyTable.ei(29054), ResourceKeyTable.ei(29002)));
        }
        int minDimLevelData = (int)Math.Round(minDimLevel * VersionConstants.iv(0));
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel].Clear();
        QueueAction(() => ProcessNodeAtLevel(minDimLevelData, node), FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, (ReadWriteStatus)VersionConstants.el(3), node);
    }

    protected override void ReadMinDimLevelSettingForNode(NetworkNode node)
    {
        ReadMemoryBank((ushort)VersionConstants.el(7), (byte)VersionConstants.el(9), (byte)VersionConstants.el(0), OnMinDimLevelReceived, node);
    }

    protected override void ProcessNodeAtLevel(int minDimLevel, NetworkNode node)
    {
        // Convert.ToUInt16 throws OverflowException for negative values or values above 65535.
        // BitConverter yields two bytes in the machine's byte order.
        var minDimLevelValue = BitConverter.GetBytes(Convert.ToUInt16(minDimLevel));
        // The write is bracketed by unlock and lock on the same bank, so the bank is locked again
        // after each write.
        UnlockMemoryBank((ushort)VersionConstants.el(7), node);
        WriteMemoryBank((ushort)VersionConstants.el(7), (byte)VersionConstants.el(9), minDimLevelValue, node);
        LockMemoryBank((ushort)VersionConstants.el(7), node);
    }

    private void OnMinDimLevelReceived(CommunicationMessage message)
    {
        // Only the single byte at index el(2) of the reply is used. Dividing it by the same factor
        // applied in UpdateNodeAtLevel turns it back into the caller's level.
        int minDimLevelData = message.Data[VersionConstants.el(2)];
        //divide by the min dim level factor to return the value to the default set by the user
        minDimLevelData = (int)Math.Round(minDimLevelData / VersionConstants.iv(0));
        AddMinDimLevelRow(minDimLevelData);
    }
}

[FeatureType(FeatureType.MODULE), FeatureLevel(FeatureLevel.OUTPUTS)]
class EnabledDimmingFeature : NodeDimensionFeature
{
    public EnabledDimmingFeature(ICommunicationManager commManager)
        : base(commManager)
    {

    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)VersionConstants.el(10) };
    }

    internal void ReadEnabled(NetworkNode node)
    {
        // Clears the Enabled table so the reply from ReadEnabledFlag becomes its only row.
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.Enabled].Clear();
        QueueAction(() => ReadEnabledFlag(node), FeatureSet.MinDimLevelOneToTenVolt.Enabled, (ReadWriteStatus)VersionConstants.el(4), node);
    }
    internal void WriteEnabled(bool enabled, NetworkNode node)
    {
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.Enabled].Clear();
        QueueAction(() => WriteEnabledFlag(enabled, node), FeatureSet.MinDimLevelOneToTenVolt.Enabled, (ReadWriteStatus)VersionConstants.el(3), node);
    }

    /// <summary>
    /// No scaling is applied here. The raw level is written, and OnMinDimLevelReceived stores the
    /// raw byte back, so reads return the same number that was written.
    /// </summary>
    internal override void UpdateNodeAtLevel(int minDimLevel, NetworkNode node)
    {
        if (minDimLevel < VersionConstants.el(2) || minDimLevel > VersionConstants.el(6))
        {
            throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ResourceKeyTable.ei(29054), ResourceKeyTable.ei(28993)));
        }
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel].Clear();
        QueueAction(() => ProcessNodeAtLevel(minDimLevel, node), FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, (ReadWriteStatus)VersionConstants.el(3), node);
    }

    protected override void ReadMinDimLevelSettingForNode(NetworkNode node)
    {
        ReadMemoryBank((ushort)VersionConstants.el(10), (byte)VersionConstants.el(1), (byte)VersionConstants.el(0), OnMinDimLevelReceived, node);
    }

    protected override void ProcessNodeAtLevel(int minDimLevel, NetworkNode node)
    {
        // The buffer length uses the same constant as the read length in
        // ReadMinDimLevelSettingForNode. The byte cast keeps only the low 8 bits of the level.
        var data = new byte[VersionConstants.el(0)];
        data[VersionConstants.el(2)] = (byte)minDimLevel;
        UnlockMemoryBank((ushort)VersionConstants.el(10), node);
        WriteMemoryBank((ushort)VersionConstants.el(10), (byte)VersionConstants.el(1), data, node);
        LockMemoryBank((ushort)VersionConstants.el(10), node);
    }

    protected virtual void ReadEnabledFlag(NetworkNode node)
    {
        // The flag is read from bank el(11), which is not the bank listed by UsedMemoryBanks.
        ReadMemoryBank((ushort)VersionConstants.el(11), (byte)VersionConstants.el(12), (byte)VersionConstants.el(0), OnEnabledFlagReceived, node);
    }

    protected virtual void WriteEnabledFlag(bool enabled, NetworkNode node)
    {
        var data = new byte[VersionConstants.el(4)];
        // Convert.ToByte turns true into 1 and false into 0. Array.Reverse then flips the whole
        // buffer, so the bytes go out in the reverse of the order they were filled.
        data[VersionConstants.el(2)] = (byte)VersionConstants.el(3);
        data[VersionConstants.el(0)] = Convert.ToByte(enabled);
        Array.Reverse(data);
        WriteCommandEntry((ushort)VersionConstants.el(13), (byte)VersionConstants.el(4), data, node, VersionConstants.el(0) != 0);
    }

    protected virtual void OnEnabledFlagReceived(CommunicationMessage message)
    {
        // A BitArray built from bytes numbers bit 0 as the least significant bit of the first
        // byte, so index el(3) picks one bit position within the reply.
        var messageBytes = new BitArray(message.Data);

        AddEnabledRow(messageBytes[VersionConstants.el(3)]);
    }

    private void OnMinDimLevelReceived(CommunicationMessage message)
    {
        int data = message.Data[VersionConstants.el(2)];
        AddMinDimLevelRow(data);
    }
}

[FeatureType(FeatureType.MODULE), FeatureLevel(FeatureLevel.OUTPUTS)]
class DimToOffValuesFeature : CurveSelectionController
{
    public DimToOffValuesFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        // Rows.Add(object[]) fills columns by position, so OnDimToOffRowReceived depends on this
        // column order: flag, fade-on time, fade-off time.
        DataTable table = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues);
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff, typeof(bool));
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.FadeOnTime, typeof(byte));
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.FadeOffTime, typeof(byte));
        this.FeatureData.Add(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues, table);
    }

    internal void RequestDimToOffValues(NetworkNode node)
    {
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues].Clear();
        // Reads el(5) bytes starting at offset el(12) of bank el(10), the same bank that holds the
        // enabled-dimming level.
        QueueAction(() => ReadDimToOffBank(node), FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues, (ReadWriteStatus)VersionConstants.el(4), node);
    }
    /// <summary>
    /// The bytes are written exactly as given, with no length or range check, starting at the
    /// offset that ReadDimToOffBank reads from.
    /// </summary>
    internal void SetDimToOffValues(byte[] values, NetworkNode node)
    {
        FeatureData[FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues].Clear();
        QueueAction(() => WriteDimToOffBank(values, node), FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues, (ReadWriteStatus)VersionConstants.el(3), node);
    }

    protected void ReadDimToOffBank(NetworkNode node)
    {
        ReadMemoryBank((ushort)VersionConstants.el(10), (byte)VersionConstants.el(12), (byte)VersionConstants.el(5), OnDimToOffRowReceived, node);
    }
    protected void WriteDimToOffBank(byte[] values, NetworkNode node)
    {
        UnlockMemoryBank((ushort)VersionConstants.el(10), node);
        WriteMemoryBank((ushort)VersionConstants.el(10), (byte)VersionConstants.el(12), values, node);
        LockMemoryBank((ushort)VersionConstants.el(10), node);
    }

    protected void OnDimToOffRowReceived(CommunicationMessage message)
    {
        var dataRows = FeatureData[FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues].Rows;
        var itemArray = new object[VersionConstants.el(5)];
        // The flag value is true only when that reply byte equals el(0). Any other byte stores
        // false.
        itemArray[VersionConstants.el(2)] = (message.Data[VersionConstants.el(2)] == VersionConstants.el(0));
        itemArray[VersionConstants.el(0)] = message.Data[VersionConstants.el(0)];
        itemArray[VersionConstants.el(4)] = message.Data[VersionConstants.el(4)];
        // Each reply adds one row. Rows are only cleared by RequestDimToOffValues or
        // SetDimToOffValues, so further replies accumulate until the next of those calls.
        dataRows.Add(itemArray);
    }
}
