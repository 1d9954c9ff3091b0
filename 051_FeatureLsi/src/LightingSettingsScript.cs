/*
 * Keeps one single-column DataTable per lighting setting in FeatureData and turns each reset or
 * set request into a queued call to a subclass hook. Each of the ten settings has three abstract
 * members: a reset hook, a set hook and a message handler. The internal Reset/Set methods empty
 * that setting's table and then queue the matching hook through QueueAction, tagged with the
 * setting's key, a status and the node. Subclasses write values back through the protected
 * Add...Row helpers. The constructor registers every table, and every later method looks its table
 * up by the same Lsi key.
 */
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility.Types;
using static Utility.FeatureSet;
using CommLayer;

/// <summary>
/// Concrete subclasses must implement thirty abstract members, three for each of the ten settings,
/// and inherit the queueing and table handling below.
/// </summary>
abstract class LightingSettingsScript : FeatureScript
{
    /// <summary>
    /// Reset hooks receive only the target node, set hooks receive the new value plus the node, and
    /// the Handle...Message members receive a CommunicationMessage instead of a node.
    /// </summary>
    protected abstract void OnEnabledReset(NetworkNode node);
    protected abstract void OnEnabledSet(bool enabled, NetworkNode node);
    /// <summary>
    /// The Handle...Message members are not called from any method in this class; only the
    /// On...Reset and On...Set hooks are reached through the queued lambdas.
    /// </summary>
    protected abstract void HandleEnabledMessage(CommunicationMessage message);
    protected abstract void OnModeReset(NetworkNode node);
    protected abstract void OnModeSet(int mode, NetworkNode node);
    protected abstract void HandleModeMessage(CommunicationMessage message);
    protected abstract void OnActiveDimLevelReset(NetworkNode node);
    protected abstract void OnActiveDimLevelSet(int activeDimLevel, NetworkNode node);
    protected abstract void HandleActiveDimLevelMessage(CommunicationMessage message);
    protected abstract void OnInactiveDimLevelReset(NetworkNode node);
    protected abstract void OnInactiveDimLevelSet(int inactiveDimLevel, NetworkNode node);
    protected abstract void HandleInactiveDimLevelMessage(CommunicationMessage message);
    protected abstract void OnPolarityReset(NetworkNode node);
    protected abstract void OnPolaritySet(int polarity, NetworkNode node);
    protected abstract void HandlePolarityMessage(CommunicationMessage message);
    protected abstract void OnFadeOnTimeReset(NetworkNode node);
    protected abstract void OnFadeOnTimeSet(int fadeOnTime, NetworkNode node);
    protected abstract void HandleFadeOnTimeMessage(CommunicationMessage message);
    protected abstract void OnHoldOffDelayReset(NetworkNode node);
    protected abstract void OnHoldOffDelaySet(int holdOffDelay, NetworkNode node);
    protected abstract void HandleHoldOffDelayMessage(CommunicationMessage message);
    protected abstract void OnFadeOffTimeReset(NetworkNode node);
    protected abstract void OnFadeOffTimeSet(int fadeOffTime, NetworkNode node);
    protected abstract void HandleFadeOffTimeMessage(CommunicationMessage message);
    protected abstract void OnSwitchOffDelayReset(NetworkNode node);
    protected abstract void OnSwitchOffDelaySet(int switchOffDelay, NetworkNode node);
    protected abstract void HandleSwitchOffDelayMessage(CommunicationMessage message);
    protected abstract void OnEnableOutputOffReset(NetworkNode node);
    protected abstract void OnEnableOutputOffSet(bool enableOutputOff, NetworkNode node);
    protected abstract void HandleEnableOutputOffMessage(CommunicationMessage message);

    protected LightingSettingsScript(ICommunicationManager commManager)
        : base(commManager, (CancellationToken)null)
    {
        // Each table is named with its Lsi key, and its single column has the same name, so
        // Rows.Add with one value fills that column; for example AddModeRow(3) yields a Mode table
        // with one row whose Mode column holds 3.
        var enabledTable = new System.Data.DataTable(Lsi.Enabled);
        // Enabled and EnableOutputOff use bool columns, while the other eight settings use int
        // columns, matching the parameter types of their set hooks and Add...Row helpers.
        enabledTable.Columns.Add(Lsi.Enabled, typeof(bool));
        // The key given to FeatureData.Add must match the key used by the Reset, Set and Add...Row
        // methods, or their FeatureData lookups will not find this table.
        FeatureData.Add(Lsi.Enabled, enabledTable);

        var modeTable = new System.Data.DataTable(Lsi.Mode);
        modeTable.Columns.Add(Lsi.Mode, typeof(int));
        FeatureData.Add(Lsi.Mode, modeTable);

        var activeDimLevelTable = new System.Data.DataTable(Lsi.ActiveDimLevel);
        activeDimLevelTable.Columns.Add(Lsi.ActiveDimLevel, typeof(int));
        FeatureData.Add(Lsi.ActiveDimLevel, activeDimLevelTable);

        var inactiveDimLevelTable = new System.Data.DataTable(Lsi.InactiveDimLevel);
        inactiveDimLevelTable.Columns.Add(Lsi.InactiveDimLevel, typeof(int));
        FeatureData.Add(Lsi.InactiveDimLevel, inactiveDimLevelTable);

        var polarityTable = new System.Data.DataTable(Lsi.Polarity);
        polarityTable.Columns.Add(Lsi.Polarity, typeof(int));
        FeatureData.Add(Lsi.Polarity, polarityTable);

        var fadeOnTimeTable = new System.Data.DataTable(Lsi.FadeOnTime);
        fadeOnTimeTable.Columns.Add(Lsi.FadeOnTime, typeof(int));
        FeatureData.Add(Lsi.FadeOnTime, fadeOnTimeTable);

        var holdOffDelayTable = new System.Data.DataTable(Lsi.HoldOffDelay);
        holdOffDelayTable.Columns.Add(Lsi.HoldOffDelay, typeof(int));
        FeatureData.Add(Lsi.HoldOffDelay, holdOffDelayTable);

        var fadeOffTimeTable = new System.Data.DataTable(Lsi.FadeOffTime);
        fadeOffTimeTable.Columns.Add(Lsi.FadeOffTime, typeof(int));
        FeatureData.Add(Lsi.FadeOffTime, fadeOffTimeTable);

        var switchOffDelayTable = new System.Data.DataTable(Lsi.SwitchOffDelay);
        switchOffDelayTable.Columns.Add(Lsi.SwitchOffDelay, typeof(int));
        FeatureData.Add(Lsi.SwitchOffDelay, switchOffDelayTable);

        var enableOutputOffTable = new System.Data.DataTable(Lsi.EnableOutputOff);
        enableOutputOffTable.Columns.Add(Lsi.EnableOutputOff, typeof(bool));
        FeatureData.Add(Lsi.EnableOutputOff, enableOutputOffTable);
    }

    /// <summary>
    /// Reset methods follow the same two steps for every setting: they drop any cached value, then
    /// queue the subclass reset hook with status Sent.
    /// </summary>
    internal void ResetEnabled(NetworkNode node)
    {
        // Clearing comes before queueing, so from this point the table holds no rows until
        // something calls AddEnabledRow; a value read before the reset cannot be mistaken for the
        // current one.
        FeatureData[Lsi.Enabled].Clear();
        // The lambda captures node, so the hook later receives the node passed to this call; the
        // key and status let QueueAction record which setting and which kind of request this is.
        QueueAction(() => OnEnabledReset(node), Lsi.Enabled, ReadWriteStatus.Sent, node);
    }

    /// <summary>
    /// Set methods differ from Reset methods in two ways: they pass the new value through to the
    /// hook, and they queue with status Requested rather than Sent.
    /// </summary>
    internal void SetEnabled(bool enabled, NetworkNode node)
    {
        FeatureData[Lsi.Enabled].Clear();
        // enabled is captured by the lambda along with node, so the value given here is the one
        // OnEnabledSet receives when the queued action runs.
        QueueAction(() => OnEnabledSet(enabled, node), Lsi.Enabled, ReadWriteStatus.Requested, node);
    }

    internal void ResetMode(NetworkNode node)
    {
        FeatureData[Lsi.Mode].Clear();
        QueueAction(() => OnModeReset(node), Lsi.Mode, ReadWriteStatus.Sent, node);
    }

    /// <summary>
    /// Mode, and every int setting after it, passes its value on unchanged; no range or validity
    /// check happens in this class, so any checking is up to the subclass hook.
    /// </summary>
    internal void SetMode(int mode, NetworkNode node)
    {
        FeatureData[Lsi.Mode].Clear();
        QueueAction(() => OnModeSet(mode, node), Lsi.Mode, ReadWriteStatus.Requested, node);
    }

    internal void ResetActiveDimLevel(NetworkNode node)
    {
        FeatureData[Lsi.ActiveDimLevel].Clear();
        QueueAction(() => OnActiveDimLevelReset(node), Lsi.ActiveDimLevel, ReadWriteStatus.Sent, node);
    }

    internal void SetActiveDimLevel(int activeDimLevel, NetworkNode node)
    {
        FeatureData[Lsi.ActiveDimLevel].Clear();
        QueueAction(() => OnActiveDimLevelSet(activeDimLevel, node), Lsi.ActiveDimLevel, ReadWriteStatus.Requested, node);
    }

    internal void ResetInactiveDimLevel(NetworkNode node)
    {
        FeatureData[Lsi.InactiveDimLevel].Clear();
        QueueAction(() => OnInactiveDimLevelReset(node), Lsi.InactiveDimLevel, ReadWriteStatus.Sent, node);
    }

    internal void SetInactiveDimLevel(int inactiveDimLevel, NetworkNode node)
    {
        FeatureData[Lsi.InactiveDimLevel].Clear();
        QueueAction(() => OnInactiveDimLevelSet(inactiveDimLevel, node), Lsi.InactiveDimLevel, ReadWriteStatus.Requested, node);
    }

    internal void ResetPolarity(NetworkNode node)
    {
        FeatureData[Lsi.Polarity].Clear();
        QueueAction(() => OnPolarityReset(node), Lsi.Polarity, ReadWriteStatus.Sent, node);
    }

    /// <summary>
    /// Polarity is handled as an int like the other numeric settings; its table is cleared and the
    /// request queued exactly as for Mode.
    /// </summary>
    internal void SetPolarity(int polarity, NetworkNode node)
    {
        FeatureData[Lsi.Polarity].Clear();
        QueueAction(() => OnPolaritySet(polarity, node), Lsi.Polarity, ReadWriteStatus.Requested, node);
    }

    internal void ResetFadeOnTime(NetworkNode node)
    {
        FeatureData[Lsi.FadeOnTime].Clear();
        QueueAction(() => OnFadeOnTimeReset(node), Lsi.FadeOnTime, ReadWriteStatus.Sent, node);
    }

    internal void SetFadeOnTime(int fadeOnTime, NetworkNode node)
    {
        FeatureData[Lsi.FadeOnTime].Clear();
        QueueAction(() => OnFadeOnTimeSet(fadeOnTime, node), Lsi.FadeOnTime, ReadWriteStatus.Requested, node);
    }

    internal void ResetHoldOffDelay(NetworkNode node)
    {
        FeatureData[Lsi.HoldOffDelay].Clear();
        QueueAction(() => OnHoldOffDelayReset(node), Lsi.HoldOffDelay, ReadWriteStatus.Sent, node);
    }

    internal void SetHoldOffDelay(int holdOffDelay, NetworkNode node)
    {
        FeatureData[Lsi.HoldOffDelay].Clear();
        QueueAction(() => OnHoldOffDelaySet(holdOffDelay, node), Lsi.HoldOffDelay, ReadWriteStatus.Requested, node);
    }

    internal void ResetFadeOffTime(NetworkNode node)
    {
        FeatureData[Lsi.FadeOffTime].Clear();
        QueueAction(() => OnFadeOffTimeReset(node), Lsi.FadeOffTime, ReadWriteStatus.Sent, node);
    }

    internal void SetFadeOffTime(int fadeOffTime, NetworkNode node)
    {
        FeatureData[Lsi.FadeOffTime].Clear();
        QueueAction(() => OnFadeOffTimeSet(fadeOffTime, node), Lsi.FadeOffTime, ReadWriteStatus.Requested, node);
    }

    internal void ResetSwitchOffDelay(NetworkNode node)
    {
        FeatureData[Lsi.SwitchOffDelay].Clear();
        QueueAction(() => OnSwitchOffDelayReset(node), Lsi.SwitchOffDelay, ReadWriteStatus.Sent, node);
    }

    /// <summary>
    /// SwitchOffDelay follows the same clear-then-queue order, tagged Requested, with the delay
    /// value captured for OnSwitchOffDelaySet.
    /// </summary>
    internal void SetSwitchOffDelay(int switchOffDelay, NetworkNode node)
    {
        FeatureData[Lsi.SwitchOffDelay].Clear();
        QueueAction(() => OnSwitchOffDelaySet(switchOffDelay, node), Lsi.SwitchOffDelay, ReadWriteStatus.Requested, node);
    }

    internal void ResetEnableOutputOff(NetworkNode node)
    {
        FeatureData[Lsi.EnableOutputOff].Clear();
        QueueAction(() => OnEnableOutputOffReset(node), Lsi.EnableOutputOff, ReadWriteStatus.Sent, node);
    }

    /// <summary>
    /// EnableOutputOff is the second bool setting; it mirrors SetEnabled, including the Requested
    /// status.
    /// </summary>
    internal void SetEnableOutputOff(bool enableOutputOff, NetworkNode node)
    {
        FeatureData[Lsi.EnableOutputOff].Clear();
        QueueAction(() => OnEnableOutputOffSet(enableOutputOff, node), Lsi.EnableOutputOff, ReadWriteStatus.Requested, node);
    }

    /// <summary>
    /// The Add...Row helpers append and never clear, so calling one twice without a Reset or Set in
    /// between leaves two rows in that table; Reset and Set are what bring the row count back to
    /// zero.
    /// </summary>
    protected void AddEnabledRow(bool enabled)
    {
        // Rows.Add takes its arguments as an object array, so the single bool becomes the value of
        // the table's only column.
        FeatureData[Lsi.Enabled].Rows.Add(enabled);
    }
    protected void AddModeRow(int mode)
    {
        FeatureData[Lsi.Mode].Rows.Add(mode);
    }
    /// <summary>
    /// ActiveDimLevel and InactiveDimLevel have separate tables, so adding a row to one leaves the
    /// other unchanged.
    /// </summary>
    protected void AddActiveDimLevelRow(int activeDimLevel)
    {
        FeatureData[Lsi.ActiveDimLevel].Rows.Add(activeDimLevel);
    }
    protected void AddInactiveDimLevelRow(int inactiveDimLevel)
    {
        FeatureData[Lsi.InactiveDimLevel].Rows.Add(inactiveDimLevel);
    }
    protected void AddPolarityRow(int polarity)
    {
        FeatureData[Lsi.Polarity].Rows.Add(polarity);
    }
    /// <summary>
    /// FadeOnTime, HoldOffDelay, FadeOffTime and SwitchOffDelay are plain int values here; their
    /// table columns place no unit or range on them.
    /// </summary>
    protected void AddFadeOnTimeRow(int fadeOnTime)
    {
        FeatureData[Lsi.FadeOnTime].Rows.Add(fadeOnTime);
    }
    protected void AddHoldOffDelayRow(int holdOffDelay)
    {
        FeatureData[Lsi.HoldOffDelay].Rows.Add(holdOffDelay);
    }
    protected void AddFadeOffTimeRow(int fadeOffTime)
    {
        FeatureData[Lsi.FadeOffTime].Rows.Add(fadeOffTime);
    }
    protected void AddSwitchOffDelayRow(int switchOffDelay)
    {
        FeatureData[Lsi.SwitchOffDelay].Rows.Add(switchOffDelay);
    }
    /// <summary>
    /// This helper appends a bool row to the EnableOutputOff table, the same way AddEnabledRow does
    /// for Enabled.
    /// </summary>
    protected void AddEnableOutputOffRow(bool enableOutputOff)
    {
        FeatureData[Lsi.EnableOutputOff].Rows.Add(enableOutputOff);
    }
}
