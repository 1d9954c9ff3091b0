using FeatureGenerics;
using NetworkLayout;
using System;
using System.Data;
using Utility.Types;
using CommLayer;
using System.Collections.Generic;
using CommLayerInterface;

/// <summary>
/// Featurescript for LumenSelection.
/// This script handles all network communication for the given feature.
/// This script inherits from  <see cref="FeatureGenerics.Scripts.FeatureScript"/>.
/// </summary>
internal abstract class LumenSelectionFeatureBase : FeatureGenerics.Scripts.FeatureScript
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LumenSelectionFeatureBase"/> class.
    /// </summary>
    /// <param name="commManager">CommunicationManager instance.</param>
    protected LumenSelectionFeatureBase(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
        // Each feature value gets its own single-column table, keyed and named by the same
        // FeatureSet name, so FeatureData lookups by that name find both table and column.
        var lumenCorrectionEnabledTable = new DataTable(Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled);
        lumenCorrectionEnabledTable.Columns.Add(Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled, typeof(bool));
        FeatureData.Add(Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled, lumenCorrectionEnabledTable);

        var lumenLevelTable = new DataTable(Utility.FeatureSet.LumenSelection.LumenLevel);
        lumenLevelTable.Columns.Add(Utility.FeatureSet.LumenSelection.LumenLevel, typeof(int));
        FeatureData.Add(Utility.FeatureSet.LumenSelection.LumenLevel, lumenLevelTable);

        var luminaireOutputRatioTable = new DataTable(Utility.FeatureSet.LumenSelection.LuminaireOutputRatio);
        luminaireOutputRatioTable.Columns.Add(Utility.FeatureSet.LumenSelection.LuminaireOutputRatio, typeof(int));
        FeatureData.Add(Utility.FeatureSet.LumenSelection.LuminaireOutputRatio, luminaireOutputRatioTable);
    }

    #endregion Constructors

    #region Queue wrappers

    /// <summary>
    /// Communcation method that reads the LumenCorrectionEnabled state.
    /// </summary>
    /// <param name="node">Node on which the LumenSelectionFeatureBase is invoked.</param>
    internal void RequestCorrectionNodeUpdate(NetworkLayout.NetworkNode node)
    {
        // The table is cleared before the read is queued so no stale value remains while the
        // request is pending; the handler is expected to add one fresh row.
        FeatureData[Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled].Clear();
        // The callback runs later on the queue, not here; the node is captured by the lambda and
        // used when the action executes.
        QueueAction(() => OnCorrectionNodeChanged(node), Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled, CommLayerInterface.ReadWriteStatus.Initial, node);
    }

    /// <summary>
    /// Communication method that reads the LumenLevel.
    /// </summary>
    /// <param name="node">Node on which the LumenSelectionFeatureBase is invoked.</param>
    internal void RequestLumenLevelNodeUpdate(NetworkLayout.NetworkNode node)
    {
        // Cleared first for the same reason as the correction read: consumers must not see the
        // previous level while a new one is pending.
        FeatureData[Utility.FeatureSet.LumenSelection.LumenLevel].Clear();
        QueueAction(() => OnLumenLevelNodeChanged(node), Utility.FeatureSet.LumenSelection.LumenLevel, CommLayerInterface.ReadWriteStatus.Initial, node);
    }

    /// <summary>
    /// Communication method that reads the Luminaire Output Ratio.
    /// </summary>
    /// <param name="node">Node on which the LumenSelectionFeatureBase is invoked.</param>
    internal void RequestOutputRatioNodeUpdate(NetworkLayout.NetworkNode node)
    {
        // Cleared first so only the value read back from the node ends up in the table.
        FeatureData[Utility.FeatureSet.LumenSelection.LuminaireOutputRatio].Clear();
        QueueAction(() => OnOutputRatioNodeChanged(node), Utility.FeatureSet.LumenSelection.LuminaireOutputRatio, CommLayerInterface.ReadWriteStatus.Initial, node);
    }

    /// <summary>
    /// Communication method that writes the LumenCorrectionEnabled state.
    /// </summary>
    /// <param name="lumenCorrectionEnabled">Lumen correction enabled state.</param>
    /// <param name="node">Node on which the LumenSelectionFeatureBase is invoked.</param>
    internal void RequestCorrectionEnabledChange(bool lumenCorrectionEnabled, NetworkLayout.NetworkNode node)
    {
        // A write also clears the table, so after a write the data reflects only what the subclass
        // adds back, not the requested value.
        FeatureData[Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled].Clear();
        QueueAction(() => OnCorrectionEnabledChanged(lumenCorrectionEnabled, node), Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled, CommLayerInterface.ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Communication method that writes the LumenLevel.
    /// </summary>
    /// <param name="lumenLevel">Lumen level.</param>
    /// <param name="node">Node on which the LumenSelectionFeatureBase is invoked.</param>
    internal void RequestLumenLevelChange(int lumenLevel, NetworkLayout.NetworkNode node)
    {
        // Both bounds are inclusive: 0 and the provider's upper limit are accepted, anything
        // outside throws before anything is cleared or queued.
        if (lumenLevel > ConstantProvider.GetInt(5) || lumenLevel < 0)
        {
            // The exception is raised on the caller's thread, so an out-of-range value never
            // reaches the queue and the existing table contents stay intact.
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, ResourceStrings.GetString(30301), ResourceStrings.GetString(30288)));
        }

        FeatureData[Utility.FeatureSet.LumenSelection.LumenLevel].Clear();
        QueueAction(() => OnLumenLevelChanged(lumenLevel, node), Utility.FeatureSet.LumenSelection.LumenLevel, CommLayerInterface.ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Communication method that writes the Luminaire Output Ratio.
    /// </summary>
    /// <param name="luminaireOutputRatio">Luminaire output ratio.</param>
    /// <param name="node">Node on which the LumenSelectionFeatureBase is invoked.</param>
    internal void RequestOutputRatioChange(int luminaireOutputRatio, NetworkLayout.NetworkNode node)
    {
        // The ratio must be at least 1; zero and negatives are rejected here, and the upper limit
        // is the same provider value used as the ratio's default and maximum in the view model.
        if (luminaireOutputRatio < 1 || luminaireOutputRatio > ConstantProvider.GetInt(2))
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, ResourceStrings.GetString(30280), ResourceStrings.GetString(30261)));
        }

        // Cleared only after validation passes, so a rejected ratio leaves the previous value in
        // place.
        FeatureData[Utility.FeatureSet.LumenSelection.LuminaireOutputRatio].Clear();
        QueueAction(() => OnOutputRatioChanged(luminaireOutputRatio, node), Utility.FeatureSet.LumenSelection.LuminaireOutputRatio, CommLayerInterface.ReadWriteStatus.Write, node);
    }

    #endregion Queue wrappers

    #region UpdateFeatureData

    /// <summary>
    /// Update feature data with read values.
    /// </summary>
    /// <param name="lumenLevel">Lumen level.</param>
    protected void AddLumenLevelRow(int lumenLevel)
    {
        // Adds a row without clearing; callers rely on the Request methods having cleared the
        // table first, otherwise repeated reads accumulate rows.
        FeatureData[Utility.FeatureSet.LumenSelection.LumenLevel].Rows.Add(lumenLevel);
    }

    /// <summary>
    /// Update feature data with read values.
    /// </summary>
    /// <param name="luminaireOutputRatio">Luminaire output ratio.</param>
    protected void AddOutputRatioRow(int luminaireOutputRatio)
    {
        FeatureData[Utility.FeatureSet.LumenSelection.LuminaireOutputRatio].Rows.Add(luminaireOutputRatio);
    }

    /// <summary>
    /// Update feature data with read values.
    /// </summary>
    /// <param name="lumenCorrectionEnabled">Lumen correction enabled state.</param>
    protected void AddCorrectionEnabledRow(bool lumenCorrectionEnabled)
    {
        FeatureData[Utility.FeatureSet.LumenSelection.LumenCorrectionEnabled].Rows.Add(lumenCorrectionEnabled);
    }

    #endregion UpdateFeatureData

    #region CommRead/Write

    /// <summary>
    /// Subclasses perform the actual node communication; these run from the queued actions above.
    /// </summary>
    protected abstract void OnCorrectionNodeChanged(NetworkLayout.NetworkNode node);

    protected abstract void OnLumenLevelNodeChanged(NetworkLayout.NetworkNode node);

    protected abstract void OnOutputRatioNodeChanged(NetworkLayout.NetworkNode node);

    protected abstract void OnCorrectionEnabledChanged(bool lumenCorrectionEnabled, NetworkLayout.NetworkNode node);

    protected abstract void OnLumenLevelChanged(int value, NetworkLayout.NetworkNode node);

    protected abstract void OnOutputRatioChanged(int value, NetworkLayout.NetworkNode node);

    /// <summary>
    /// Message handlers are expected to parse replies and fill the tables via the Add*Row helpers.
    /// </summary>
    protected abstract void HandleCorrectionMessage(CommLayerInterface.CommunicationMessage message);

    protected abstract void HandleWordMessage(CommLayerInterface.CommunicationMessage message);

    protected abstract void HandleByteMessage(CommLayerInterface.CommunicationMessage message);

    #endregion CommRead/Write
}
