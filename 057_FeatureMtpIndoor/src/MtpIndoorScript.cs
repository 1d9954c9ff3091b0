/*
 * Keeps two result tables in the inherited FeatureData: a three-column integer table under the
 * TempValues key and a one-column integer table under the DimLevel key. The internal methods check
 * their arguments, clear the table that the operation affects, and hand an abstract read or write
 * to QueueAction together with that key, a status and the node. Subclasses do the device I/O and
 * message handling, and they fill the tables through AddTempValueRow and AddDimLevelRow once
 * replies arrive.
 */
using System;
using Utility;
using CommLayer;
using CommLayerInterface;
using System.Data;
using System.Threading;

using NetworkLayout;
using FeatureGenerics.Scripts;

using FeatureGenerics;
using FeatureMtpIndoor;

using System.Diagnostics.CodeAnalysis;

abstract class MtpIndoorScript : FeatureScript
{
    // Dim start and stop as last read, kept until the switch-off reply completes the row.
    protected int _dimStart;
    protected int _dimStop;
    protected int _switchOff;

    #region Protected abstract member functions

    protected abstract void ReadTempValues(NetworkNode node);

    protected abstract void ReadDimLevel(NetworkNode node);

    protected abstract void WriteDimRangeSwitch(int dimStart, int dimStop, int switchOff, NetworkNode node);

    protected abstract void WriteDimRange(int dimStart, int dimStop, NetworkNode node);

    protected abstract void WriteDimLevel(int dimLevel, NetworkNode node);

    #endregion


    #region Protected abstract message handlers
    protected abstract void ProcessMessage(CommunicationMessage message);
    protected abstract void ProcessStatusMessage(CommunicationMessage message);

    #endregion

    #region Constructors

    /// <summary>
    /// Both tables are registered here because every Clear call and both row helpers look them up
    /// by key. The column order must match the positional values in AddTempValueRow, which are dim
    /// start, dim stop and switch-off. The two tables share one DataTable name and are told apart
    /// only by their FeatureData key.
    /// </summary>
    protected MtpIndoorScript(CommLayer.ICommunicationManager commManager)
    : base(commManager, default(Utility.Types.CancellationToken))
    {
        DataTable dataTable;
        dataTable = new DataTable(Utility.FeatureSet.MtpIndoor.FeatureId);
        dataTable.Columns.Add(ColumnNameTable.fr(25805), typeof(int));
        dataTable.Columns.Add(ColumnNameTable.fr(25654), typeof(int));
        dataTable.Columns.Add(ColumnNameTable.fr(25662), typeof(int));

        base.FeatureData.Add(Utility.FeatureSet.MtpIndoor.TempValues, dataTable);

        dataTable = new DataTable(Utility.FeatureSet.MtpIndoor.FeatureId);
        dataTable.Columns.Add(ColumnNameTable.fr(25604), typeof(int));

        base.FeatureData.Add(Utility.FeatureSet.MtpIndoor.DimLevel, dataTable);
    }

    #endregion

    #region Public member functions

    internal void ClearAndReadTempValues(NetworkNode node)
    {
        // The table is cleared before queuing so that rows from an earlier read cannot mix with
        // the rows the new reply adds.
        base.FeatureData[Utility.FeatureSet.MtpIndoor.TempValues].Clear();
        // The lambda captures node, and the read runs only when the queue executes the action.
        // Reads pass a different ReadWriteStatus value than the update methods do.
        base.QueueAction(() => this.ReadTempValues(node), Utility.FeatureSet.MtpIndoor.TempValues,
            (ReadWriteStatus)DeviceValueSource.fu(3), node);
    }

    internal void ClearAndReadDimLevel(NetworkNode node)
    {
        base.FeatureData[Utility.FeatureSet.MtpIndoor.DimLevel].Clear();
        base.QueueAction(() => this.ReadDimLevel(node), Utility.FeatureSet.MtpIndoor.DimLevel,
            (ReadWriteStatus)DeviceValueSource.fu(3), node);
    }

    internal void UpdateDimRangeWithSwitch(int dimStart, int dimStop, int switchOff, NetworkNode node)
    {
        // Each of the three values is checked against the same inclusive bounds, so a value equal
        // to either bound passes. Validation happens before any clearing, so a rejected call
        // leaves the table and the queue unchanged.
        if (dimStart > DeviceValueSource.fu(25) || dimStart < DeviceValueSource.fu(2))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ColumnNameTable.fr(26513), ColumnNameTable.fr(26522)));
        }

        if (dimStop > DeviceValueSource.fu(25) || dimStop < DeviceValueSource.fu(2))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ColumnNameTable.fr(26508), ColumnNameTable.fr(26522)));
        }

        if (switchOff > DeviceValueSource.fu(25) || switchOff < DeviceValueSource.fu(2))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ColumnNameTable.fr(26612), ColumnNameTable.fr(26522)));
        }

        // A range write clears the TempValues table, which is the same table the temp-value read
        // fills, so stale values are not shown after the device changes.
        base.FeatureData[Utility.FeatureSet.MtpIndoor.TempValues].Clear();
        base.QueueAction(() => WriteDimRangeSwitch(dimStart, dimStop, switchOff, node), Utility.FeatureSet.MtpIndoor.TempValues,
            (ReadWriteStatus)DeviceValueSource.fu(1), node);
    }

    internal void UpdateDimRange(int dimStart, int dimStop, NetworkNode node)
    {
        if (dimStart > DeviceValueSource.fu(25) || dimStart < DeviceValueSource.fu(2))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ColumnNameTable.fr(26513), ColumnNameTable.fr(26522)));
        }

        if (dimStop > DeviceValueSource.fu(25) || dimStop < DeviceValueSource.fu(2))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ColumnNameTable.fr(26508), ColumnNameTable.fr(26522)));
        }

        base.FeatureData[Utility.FeatureSet.MtpIndoor.TempValues].Clear();
        base.QueueAction(() => WriteDimRange(dimStart, dimStop, node), Utility.FeatureSet.MtpIndoor.TempValues, (ReadWriteStatus)DeviceValueSource.fu(1), node);
    }

    internal void UpdateDimLevel(int dimLevel, NetworkNode node)
    {
        // The dim level has its own upper bound, but its lower bound matches the range checks.
        if (dimLevel > DeviceValueSource.fu(11) || dimLevel < DeviceValueSource.fu(2))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ColumnNameTable.fr(26622), ColumnNameTable.fr(26599)));
        }

        base.FeatureData[Utility.FeatureSet.MtpIndoor.DimLevel].Clear();
        base.QueueAction(() => WriteDimLevel(dimLevel, node), Utility.FeatureSet.MtpIndoor.DimLevel, (ReadWriteStatus)DeviceValueSource.fu(1), node);
    }
    #endregion

    #region Protected / Private member functions
    /// <summary>
    /// Values are added by position, so swapping arguments here would store them under the wrong
    /// columns.
    /// </summary>
    protected void AddTempValueRow(int dimStart, int dimstop, int switchOff)
    {
        base.FeatureData[Utility.FeatureSet.MtpIndoor.TempValues].Rows.Add(new object[]{dimStart, dimstop, switchOff});
    }

    protected void AddDimLevelRow(int dimLevel)
    {
        base.FeatureData[Utility.FeatureSet.MtpIndoor.DimLevel].Rows.Add(new object[]{dimLevel});
    }

    #endregion

}
