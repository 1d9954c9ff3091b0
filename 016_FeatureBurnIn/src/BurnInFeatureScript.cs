/*
 * Defines a burn-in feature script that keeps one single-column DataTable per burn-in setting in
 * FeatureData. Each public request clears the matching table and then queues a call to an abstract
 * device operation. Subclasses implement those operations and can use the protected Add…Row
 * helpers to fill the same tables. The set requests for level and time check their argument before
 * anything is cleared or queued.
 */
using System;
using System.Threading;
using System.Data;

using CommLayer;

using CommLayerInterface;

using NetworkLayout;

using static Utility.FeatureSet;

internal abstract class BurnInFeatureScript : FeatureGenerics.Scripts.FeatureScript
{
    /// <summary>
    /// Lower edge of the upper band of accepted burn-in levels; RequestSetBurnInLevel also accepts
    /// a low band of 0 to 7.
    /// </summary>
    private const byte BURNIN_ABSOLUTE_MIN_LEVEL = 229;

    /// <summary>
    /// Each abstract member is run later through the queued lambda, not at request time.
    /// </summary>
    protected abstract void ReadBurnInEnabled(NetworkNode node);
    protected abstract void ReadBurnInLevel(NetworkNode node);
    protected abstract void ReadBurnInTime(NetworkNode node);
    protected abstract void ClearDefaultBurnInTime(NetworkNode node);
    protected abstract void ClearDefaultBurnInLevel(NetworkNode node);
    protected abstract void SetBurnInLevel(int burnInLevel, NetworkNode node);
    protected abstract void SetBurnInTime(int burnInTime, NetworkNode node);
    protected abstract void SetBurnInEnabled(bool featureEnabled, NetworkNode node);
    protected abstract void SetDefaultBurnInLevel(bool value, NetworkNode node);
    protected abstract void SetDefaultBurnInTime(bool value, NetworkNode node);

    /// <summary>
    /// The base script is given a null cancellation token, so this script holds no token of its
    /// own.
    /// </summary>
    protected BurnInFeatureScript(CommLayer.ICommunicationManager commManager)
        :base(commManager, (Utility.Types.CancellationToken)null)
    {
        DataTable burnInLevelTable = new DataTable(Utility.FeatureSet.BurnIn.BurnInLevel);
        burnInLevelTable.Columns.Add(Utility.FeatureSet.BurnIn.BurnInLevel, typeof(int));
        this.FeatureData.Add(Utility.FeatureSet.BurnIn.BurnInLevel, burnInLevelTable);

        DataTable burnInTimeTable = new DataTable(Utility.FeatureSet.BurnIn.BurnInTime);
        burnInTimeTable.Columns.Add(Utility.FeatureSet.BurnIn.BurnInTime, typeof(int));
        this.FeatureData.Add(Utility.FeatureSet.BurnIn.BurnInTime, burnInTimeTable);

        DataTable burnInEnabledTable = new DataTable(Utility.FeatureSet.BurnIn.BurnInEnabled);
        burnInEnabledTable.Columns.Add(Utility.FeatureSet.BurnIn.BurnInEnabled, typeof(bool));
        this.FeatureData.Add(Utility.FeatureSet.BurnIn.BurnInEnabled, burnInEnabledTable);

        // The two default flags are stored as bool, unlike the level and time tables, which use
        // int.
        DataTable defaultBurnInLevelTable = new DataTable(Utility.FeatureSet.BurnIn.DefaultBurnInLevel);
        defaultBurnInLevelTable.Columns.Add(Utility.FeatureSet.BurnIn.DefaultBurnInLevel, typeof(bool));
        this.FeatureData.Add(Utility.FeatureSet.BurnIn.DefaultBurnInLevel, defaultBurnInLevelTable);

        DataTable defaultBurnInTimeTable = new DataTable(Utility.FeatureSet.BurnIn.DefaultBurnInTime);
        defaultBurnInTimeTable.Columns.Add(Utility.FeatureSet.BurnIn.DefaultBurnInTime, typeof(bool));
        this.FeatureData.Add(Utility.FeatureSet.BurnIn.DefaultBurnInTime, defaultBurnInTimeTable);
    }

    internal void RequestReadBurnInEnabled(NetworkNode node)
    {
        // Clearing first removes any earlier result, so the table holds only rows added after this
        // request.
        this.FeatureData[BurnIn.BurnInEnabled].Clear();

        // The read is queued with Reading status, the same as the other read requests.
        this.QueueAction(() => this.ReadBurnInEnabled(node), BurnIn.BurnInEnabled, ReadWriteStatus.Reading, node);
    }

    internal void RequestReadBurnInLevel(NetworkNode node)
    {
        this.FeatureData[BurnIn.BurnInLevel].Clear();

        this.QueueAction(() => this.ReadBurnInLevel(node), BurnIn.BurnInLevel, ReadWriteStatus.Reading, node);   
    }

    internal void RequestReadBurnInTime(NetworkNode node)
    {
        this.FeatureData[BurnIn.BurnInTime].Clear();

        this.QueueAction(() => this.ReadBurnInTime(node), BurnIn.BurnInTime, ReadWriteStatus.Reading, node);   
    }

    /// <summary>
    /// Clearing a default flag is queued with Reading status, not Writing.
    /// </summary>
    internal void RequestClearDefaultBurnInTime(NetworkNode node)
    {
        this.FeatureData[BurnIn.DefaultBurnInTime].Clear();

        this.QueueAction(() => this.ClearDefaultBurnInTime(node), BurnIn.DefaultBurnInTime, ReadWriteStatus.Reading, node);
    }

    internal void RequestClearDefaultBurnInLevel(NetworkNode node)
    {
        this.FeatureData[BurnIn.DefaultBurnInLevel].Clear();

        this.QueueAction(() => this.ClearDefaultBurnInLevel(node), BurnIn.DefaultBurnInLevel, ReadWriteStatus.Reading, node);
    }

    internal void RequestSetDefaultBurnInLevel(bool defaultBurnInLevel, NetworkNode node)
    {
        this.FeatureData[BurnIn.DefaultBurnInLevel].Clear();

        this.QueueAction(() => this.SetDefaultBurnInLevel(defaultBurnInLevel, node), BurnIn.DefaultBurnInLevel, ReadWriteStatus.Writing, node);
    }

    internal void RequestSetDefaultBurnInTime(bool defaultBurnInTime, NetworkNode node)
    {
        this.FeatureData[BurnIn.DefaultBurnInTime].Clear();

        this.QueueAction(() => this.SetDefaultBurnInTime(defaultBurnInTime, node), BurnIn.DefaultBurnInTime, ReadWriteStatus.Writing, node);
    }

    internal void RequestSetBurnInLevel(int burnInLevel, NetworkNode node)
    {
        // Levels from 8 to 228 are rejected, while 0 to 7 and 229 and above pass; for example, 100
        // throws, and 5 or 240 are queued.
        if (burnInLevel < BURNIN_ABSOLUTE_MIN_LEVEL && burnInLevel > 7)
            throw new ArgumentException(String.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "BurnInLevel", "7"));

        this.FeatureData[BurnIn.BurnInLevel].Clear();

        this.QueueAction(() => this.SetBurnInLevel(burnInLevel, node), Utility.FeatureSet.BurnIn.BurnInLevel, ReadWriteStatus.Writing, node);
    }

    internal void RequestSetBurnInTime(int burnInTime, NetworkNode node)
    {
        // The upper limit is inclusive, so 40800 is accepted and 40801 throws.
        if (burnInTime > 40800)
            throw new ArgumentException(String.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "BurnInTime", "40800"));

        this.FeatureData[BurnIn.BurnInTime].Clear();

        this.QueueAction(() => this.SetBurnInTime(burnInTime, node), Utility.FeatureSet.BurnIn.BurnInTime, ReadWriteStatus.Writing, node);
    }

    internal void RequestSetBurnInEnabled(bool featureEnabled, NetworkNode node)
    {
        this.FeatureData[BurnIn.BurnInEnabled].Clear();

        this.QueueAction(() => this.SetBurnInEnabled(featureEnabled, node), Utility.FeatureSet.BurnIn.BurnInEnabled, ReadWriteStatus.Writing, node);
    }

    /// <summary>
    /// Subclasses use the Add…Row helpers to put one value as a single-column row into the matching
    /// table.
    /// </summary>
    protected void AddBurnInEnabledRow(bool featureEnabled)
    {
        this.FeatureData[BurnIn.BurnInEnabled].Rows.Add(featureEnabled);
    }

    /// <summary>
    /// The value arrives as a byte, but the table column is typed int.
    /// </summary>
    protected void AddBurnInLevelRow(byte burnInLevel)
    {
        this.FeatureData[BurnIn.BurnInLevel].Rows.Add(burnInLevel);
    }

    protected void AddBurnInTimeRow(int burnInTime)
    {
        this.FeatureData[BurnIn.BurnInTime].Rows.Add(burnInTime);
    }

    protected void AddDefaultBurnInTimeRow(bool defaultTime)
    {
        this.FeatureData[BurnIn.DefaultBurnInTime].Rows.Add(defaultTime);
    }

    protected void AddDefaultBurnInLevelRow(bool defaultLevel)
    {
        this.FeatureData[BurnIn.DefaultBurnInLevel].Rows.Add(defaultLevel);
    }
}
