/*
 * Keeps cached active-cooling settings for a network node in five named DataTables and queues read
 * or write actions that subclasses carry out. Reload methods empty one table and queue a read
 * through the matching Apply method. Schedule methods range-check the values, empty the table and
 * queue a write through the matching Set method. Subclasses put the results back into the tables
 * through the protected Add*Row helpers.
 */
using System;
using System.Data;

using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

/// <summary>
/// Base for device-specific active-cooling scripts: it owns the table layout and the queueing,
/// while subclasses supply the Apply, Set and Handle methods that talk to the node.
/// </summary>
internal abstract class ActiveCoolingFeatureScript : FeatureScript
{
    protected ActiveCoolingFeatureScript(ICommunicationManager commManager) : base(commManager)
    {
        // Each table is registered in FeatureData under the same key as its table name, which is
        // how the Reload, Schedule and Add*Row methods find it. StartPoint and MaxPoint hold
        // temperature and level pairs, and the other three hold a single int column.
        var roomTable = new DataTable(FeatureSet.ActiveCooling.StartPoint);
        roomTable.Columns.Add(FeatureSet.ActiveCooling.FanTemp, typeof(int));
        roomTable.Columns.Add(FeatureSet.ActiveCooling.FanLevel, typeof(int));
        FeatureData.Add(FeatureSet.ActiveCooling.StartPoint, roomTable);

        var hotelTable = new DataTable(FeatureSet.ActiveCooling.MaxPoint);
        hotelTable.Columns.Add(FeatureSet.ActiveCooling.FanTemp, typeof(int));
        hotelTable.Columns.Add(FeatureSet.ActiveCooling.FanLevel, typeof(int));
        FeatureData.Add(FeatureSet.ActiveCooling.MaxPoint, hotelTable);

        var fanTable = new DataTable(FeatureSet.ActiveCooling.MinLevel);
        fanTable.Columns.Add(FeatureSet.ActiveCooling.MinLevel, typeof(int));
        FeatureData.Add(FeatureSet.ActiveCooling.MinLevel, fanTable);

        var resTable = new DataTable(FeatureSet.ActiveCooling.Resistance);
        resTable.Columns.Add(FeatureSet.ActiveCooling.Resistance, typeof(int));
        FeatureData.Add(FeatureSet.ActiveCooling.Resistance, resTable);

        var hotelFanTempTable = new DataTable(FeatureSet.ActiveCooling.Beta);
        hotelFanTempTable.Columns.Add(FeatureSet.ActiveCooling.Beta, typeof(int));
        FeatureData.Add(FeatureSet.ActiveCooling.Beta, hotelFanTempTable);
    }

    internal void ReloadStartPoint(NetworkNode node)
    {
        // Emptying the table before the read is queued means no stale rows remain in it while the
        // read is pending, or if the read never adds any.
        FeatureData[FeatureSet.ActiveCooling.StartPoint].Clear();
        this.QueueAction(() => this.ApplyStartPoint(node),
            FeatureSet.ActiveCooling.StartPoint,
            ReadWriteStatus.Read, node);
    }

    internal void ReloadMaxPoint(NetworkNode node)
    {
        FeatureData[FeatureSet.ActiveCooling.MaxPoint].Clear();
        this.QueueAction(() => this.ApplyMaxPoint(node),
            FeatureSet.ActiveCooling.MaxPoint,
            ReadWriteStatus.Read, node);
    }

    internal void ReloadMinLevel(NetworkNode node)
    {
        FeatureData[FeatureSet.ActiveCooling.MinLevel].Clear();
        this.QueueAction(() => this.ApplyMinLevel(node),
            FeatureSet.ActiveCooling.MinLevel,
            ReadWriteStatus.Read, node);
    }

    internal void ReloadBeta(NetworkNode node)
    {
        FeatureData[FeatureSet.ActiveCooling.Beta].Clear();
        this.QueueAction(() => this.ApplyBeta(node),
            FeatureSet.ActiveCooling.Beta,
            ReadWriteStatus.Read, node);
    }

    internal void ReloadResistance(NetworkNode node)
    {
        FeatureData[FeatureSet.ActiveCooling.Resistance].Clear();
        this.QueueAction(() => this.ApplyResistance(node),
            FeatureSet.ActiveCooling.Resistance,
            ReadWriteStatus.Read, node);
    }

    internal void ScheduleStartPoint(int fanTemp, int fanLevel, NetworkNode node)
    {
        // Bounds are inclusive. With an upper bound B from NumericTables.GetInt(6), a fanTemp of 0
        // or B is accepted, while -1 or B+1 throws before anything is cleared or queued. fanLevel
        // is checked the same way against GetInt(7).
        if (fanTemp < 0 || fanTemp > NumericTables.GetInt(6)) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(fanTemp), "0-" + NumericTables.GetInt(6)));
        if (fanLevel < 0 || fanLevel > NumericTables.GetInt(7)) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(fanLevel), "0-" + NumericTables.GetInt(7)));
        // The table is emptied only after both checks pass, so a rejected call leaves the cached
        // rows as they were. The Reload methods must be called to fill the table again after the
        // write.
        FeatureData[FeatureSet.ActiveCooling.StartPoint].Clear();
        this.QueueAction(() => this.SetStartPoint(fanTemp, fanLevel, node),
            FeatureSet.ActiveCooling.StartPoint,
            ReadWriteStatus.Write, node);
    }

    internal void ScheduleMaxPoint(int fanTemp, int fanLevel, NetworkNode node)
    {
        if (fanTemp < 0 || fanTemp > NumericTables.GetInt(6)) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(fanTemp), "0-" + NumericTables.GetInt(6)));
        if (fanLevel < 0 || fanLevel > NumericTables.GetInt(7)) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(fanLevel), "0-" + NumericTables.GetInt(7)));
        FeatureData[FeatureSet.ActiveCooling.MaxPoint].Clear();
        this.QueueAction(() => this.SetMaxPoint(fanTemp, fanLevel, node),
            FeatureSet.ActiveCooling.MaxPoint,
            ReadWriteStatus.Write, node);
    }

    internal void ScheduleMinLevel(int fanLevel, NetworkNode node)
    {
        // Only the level is checked, because the MinLevel table and SetMinLevel take no
        // temperature.
        if (fanLevel < 0 || fanLevel > NumericTables.GetInt(7)) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(fanLevel), "0-" + NumericTables.GetInt(7)));
        FeatureData[FeatureSet.ActiveCooling.MinLevel].Clear();
        this.QueueAction(() => this.SetMinLevel(fanLevel, node),
            FeatureSet.ActiveCooling.MinLevel,
            ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Read side: each Apply method is queued by its Reload method, and subclasses use it to fetch
    /// one value group from the node.
    /// </summary>
    protected abstract void ApplyBeta(NetworkNode node);
    protected abstract void ApplyResistance(NetworkNode node);
    protected abstract void ApplyStartPoint(NetworkNode node);
    protected abstract void ApplyMaxPoint(NetworkNode node);
    protected abstract void ApplyMinLevel(NetworkNode node);


    /// <summary>
    /// Write side: each Set method is queued only after its Schedule method has range-checked the
    /// arguments.
    /// </summary>
    protected abstract void SetStartPoint(int fanTemp, int fanLevel, NetworkNode node);

    protected abstract void SetMaxPoint(int fanTemp, int fanLevel, NetworkNode node);

    protected abstract void SetMinLevel(int fanLevel, NetworkNode node);

    /// <summary>
    /// Hooks for incoming messages. Subclasses decide how each message maps onto the tables.
    /// </summary>
    protected abstract void HandleMessage(CommunicationMessage message);

    protected abstract void HandleStatusMessage(CommunicationMessage message);

    protected abstract void HandleMinLevelMessage(CommunicationMessage message);

    #region Helper methods

    /// <summary>
    /// Rows.Add fills columns in the order they were added in the constructor, so temperature must
    /// come before level.
    /// </summary>
    protected void AddStartPointRow(int fanTemp, int fanLevel)
    {
        FeatureData[FeatureSet.ActiveCooling.StartPoint].Rows.Add(fanTemp, fanLevel);
    }

    protected void AddMaxPointRow(int fanTemp, int fanLevel)
    {
        FeatureData[FeatureSet.ActiveCooling.MaxPoint].Rows.Add(fanTemp, fanLevel);
    }

    protected void AddMinLevelRow(int fanLevel)
    {
        FeatureData[FeatureSet.ActiveCooling.MinLevel].Rows.Add(fanLevel);
    }

    protected void AddBetaRow(int beta)
    {
        FeatureData[FeatureSet.ActiveCooling.Beta].Rows.Add(beta);
    }

    protected void AddResistanceRow(int resistance)
    {
        FeatureData[FeatureSet.ActiveCooling.Resistance].Rows.Add(resistance);
    }


    #endregion
}
