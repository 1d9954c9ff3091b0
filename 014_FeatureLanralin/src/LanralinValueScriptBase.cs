/*
 * Provides a reduced Lanralin script that caches only the enabled flag and the value, each in a
 * one-column DataTable built by the constructor. Reset and Queue methods both empty the matching
 * table first and then queue an action that calls an abstract write method: ReadSilent for Reset
 * and Write for Queue. QueueValue checks its range before anything is cleared or queued. Derived
 * classes refill the cache through AddValueRow and AddEnabledRow.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureLanralin;
using FeatureGenerics.Scripts;
using Utility.Types;
using NetworkLayout;
using Utility;

/// <summary>
///     This class contains the high level commands to access generic features parameters.
/// </summary>
abstract internal class LanralinValueScriptBase : FeatureScript
{
    #region Methods

    protected abstract void WriteEnabledCleared(NetworkNode node);

    protected abstract void WriteValueCleared(NetworkNode node);

    protected abstract void WriteImplementation(bool enabled, NetworkNode node);

    protected abstract void WriteValueAmount(int value, NetworkNode node);

    #endregion

    #region Callbacks

    protected abstract void HandleEnabledResponse(CommunicationMessage message);

    protected abstract void HandleValueResponse(CommunicationMessage message);

    #endregion

    #region Constructors

    /// <summary>
    /// Passes null as the second base argument, whereas LanralinScriptBase lets callers supply a
    /// cancellation token.
    /// </summary>
    protected LanralinValueScriptBase(
        CommLayer.ICommunicationManager commManager
        ) : base(commManager, null)
    {
        DataTable enabled = new DataTable(FeatureSet.Lanralin.Enabled);
        enabled.Columns.Add(FeatureSet.Lanralin.Enabled, typeof(bool));
        this.FeatureData.Add(FeatureSet.Lanralin.Enabled, enabled);

        DataTable value = new DataTable(FeatureSet.Lanralin.Value);
        value.Columns.Add(FeatureSet.Lanralin.Value, typeof(int));
        this.FeatureData.Add(FeatureSet.Lanralin.Value, value);
    }

    #endregion

    #region Public methods

    internal void ResetEnabled(NetworkNode node)
    {
        FeatureData[FeatureSet.Lanralin.Enabled].Clear();

        QueueAction(delegate
        { this.WriteEnabledCleared(node); }, FeatureSet.Lanralin.Enabled, ReadWriteStatus.ReadSilent, node);
    }

    internal void ResetValue(NetworkNode node)
    {
        this.FeatureData[FeatureSet.Lanralin.Value].Clear();

        QueueAction(delegate
        { this.WriteValueCleared(node); }, FeatureSet.Lanralin.Value, ReadWriteStatus.ReadSilent, node);
    }

    /// <summary>
    /// Unlike LanralinScriptBase, the cached flag is cleared here before the write is queued, so
    /// the old value does not stay in the cache once a new one has been requested.
    /// </summary>
    internal void QueueEnabled(bool enabled, NetworkNode node)
    {
        this.FeatureData[FeatureSet.Lanralin.Enabled].Clear();

        QueueAction(delegate
        { this.WriteImplementation(enabled, node); }, FeatureSet.Lanralin.Enabled, ReadWriteStatus.Write, node);
    }

    internal void QueueValue(int lanralinValue, NetworkNode node)
    {
        // Validate Data Range
        if ((lanralinValue < 0)
            || (lanralinValue > LanralinViewModelData.MAX_LANRALIN_VALUE))
        {
            // An out-of-range value throws before the table is cleared, so a rejected call leaves
            // both the cache and the queue unchanged. The lower bound checked is the literal 0 and
            // the upper bound is inclusive: if MAX_LANRALIN_VALUE were 100, then 100 would pass
            // while 101 or -1 would throw. The message prints the range as MIN-MAX.
            throw new System.ArgumentException(string.Format(
                FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                FeatureSet.Lanralin.Value,
                string.Format("{0}-{1}", LanralinViewModelData.MIN_LANRALIN_VALUE, LanralinViewModelData.MAX_LANRALIN_VALUE)
                ));
        }

        this.FeatureData[FeatureSet.Lanralin.Value].Clear();

        QueueAction(delegate
        { this.WriteValueAmount(lanralinValue, node); }, FeatureSet.Lanralin.Value, ReadWriteStatus.Write, node);
    }
    #endregion

    #region Hidden methods

    /// <summary>
    /// Each call appends a row rather than replacing one, so the table holds a single row only if
    /// it was cleared before the row was added.
    /// </summary>
    protected void AddValueRow(int lanralinValue)
    {
        this.FeatureData[FeatureSet.Lanralin.Value].Rows.Add(lanralinValue);
    }

    protected void AddEnabledRow(bool enabled)
    {
        this.FeatureData[FeatureSet.Lanralin.Enabled].Rows.Add(enabled);
    }

    #endregion
}
