/*
 * Defines the Lanralin feature script skeleton. The constructor registers five one-column
 * DataTables in FeatureData, each keyed by its FeatureSet.Lanralin name, and the internal methods
 * turn caller requests into actions handed to QueueAction. Reset methods empty the matching cached
 * tables before queuing a ReadSilent action, while Queue methods queue a Write action and leave
 * the cache as it is. Each queued delegate captures its arguments and calls one of the abstract
 * Write or Send methods, so a subclass decides how a request is carried out for the node.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using Utility.Types;
using Utility;

/// <summary>
///     This class contains the high level commands to access generic features parameters.
/// </summary>
abstract internal class LanralinScriptBase : FeatureScript
{
    #region Methods

    /// <summary>
    /// Subclasses implement these to issue the actual request; this class calls them only from
    /// inside the delegates it queues, never directly.
    /// </summary>
    protected abstract void WriteEnabledState(NetworkLayout.NetworkNode node);

    protected abstract void WriteValueState(NetworkLayout.NetworkNode node);

    protected abstract void WritePwmCtrlState(NetworkLayout.NetworkNode node);

    protected abstract void SendEnabled(bool enabled, NetworkLayout.NetworkNode node);

    protected abstract void SendValue(int value, NetworkLayout.NetworkNode node);

    protected abstract void SendPwmState(bool featureEnabled, int pwmWidthValue, NetworkLayout.NetworkNode node);

    #endregion

    #region Callbacks

    /// <summary>
    /// Reply handlers for subclasses to implement; nothing in this class calls them.
    /// </summary>
    protected abstract void HandleMessage(CommunicationMessage message);

    protected abstract void ProcessValueResponse(CommunicationMessage message);

    protected abstract void ProcessPwmCtrlResponse(CommunicationMessage message);

    #endregion

    #region Constructors

    protected LanralinScriptBase(
        CommLayer.ICommunicationManager commManager,
        CancellationToken cancellationToken = null
        ) : base(commManager, cancellationToken)
    {
        // Each table has a single column named like the table and is stored under that same key,
        // so later lookups such as FeatureData[FeatureSet.Lanralin.Value] reach it.
        DataTable value = new DataTable(FeatureSet.Lanralin.Value);
        value.Columns.Add(FeatureSet.Lanralin.Value, typeof(int));
        this.FeatureData.Add(FeatureSet.Lanralin.Value, value); // 1. Lanralin Value

        DataTable enabled = new DataTable(FeatureSet.Lanralin.Enabled);
        enabled.Columns.Add(FeatureSet.Lanralin.Enabled, typeof(bool));
        this.FeatureData.Add(FeatureSet.Lanralin.Enabled, enabled); // 2. Feature Enabled

        DataTable pulseWidth = new DataTable(FeatureSet.Lanralin.PwmPulseWidth);
        pulseWidth.Columns.Add(FeatureSet.Lanralin.PwmPulseWidth, typeof(int));
        this.FeatureData.Add(FeatureSet.Lanralin.PwmPulseWidth, pulseWidth); // 3. PWM Pulse Width

        DataTable pwmPeriod = new DataTable(FeatureSet.Lanralin.PwmPeriod);
        pwmPeriod.Columns.Add(FeatureSet.Lanralin.PwmPeriod, typeof(int));
        this.FeatureData.Add(FeatureSet.Lanralin.PwmPeriod, pwmPeriod); // 4. PWM Period

        DataTable pwmOnOff = new DataTable(FeatureSet.Lanralin.PwmEnabled);
        pwmOnOff.Columns.Add(FeatureSet.Lanralin.PwmEnabled, typeof(bool));
        this.FeatureData.Add(FeatureSet.Lanralin.PwmEnabled, pwmOnOff); // 5. PWM On / Off
    }

    #endregion


    #region Public methods

    internal void ResetEnabled(NetworkLayout.NetworkNode node)
    {
        // Clearing comes before queuing, so the old cached flag is gone by the time the silent
        // action runs.
        this.FeatureData[FeatureSet.Lanralin.Enabled].Clear();
        QueueAction(delegate
        {
            this.WriteEnabledState(node);
        }, FeatureSet.Lanralin.Enabled, ReadWriteStatus.ReadSilent, node);
    }

    internal void ResetValue(NetworkLayout.NetworkNode node)
    {
        this.FeatureData[FeatureSet.Lanralin.Value].Clear();
        QueueAction(delegate
        {
            this.WriteValueState(node);
        }, FeatureSet.Lanralin.Value, ReadWriteStatus.ReadSilent, node);
    }

    internal void ResetPwm(NetworkLayout.NetworkNode node)
    {
        // All three PWM tables are cleared together because one action keyed as PwmCtrl covers
        // on/off, period and pulse width; PwmCtrl itself has no table registered in the
        // constructor.
        this.FeatureData[FeatureSet.Lanralin.PwmEnabled].Clear();
        this.FeatureData[FeatureSet.Lanralin.PwmPeriod].Clear();
        this.FeatureData[FeatureSet.Lanralin.PwmPulseWidth].Clear();
        QueueAction(delegate
        {
            this.WritePwmCtrlState(node);
        }, FeatureSet.Lanralin.PwmCtrl, ReadWriteStatus.ReadSilent, node);
    }

    /// <summary>
    /// The delegate captures enabled and node, so the values passed at call time are the ones sent
    /// when the queued action runs.
    /// </summary>
    internal void QueueEnabled(bool enabled, NetworkLayout.NetworkNode node)
    {
        QueueAction(delegate
        {
            this.SendEnabled(enabled, node);
        }, FeatureSet.Lanralin.Enabled, ReadWriteStatus.Write, node);
    }

    internal void QueueValue(int value, NetworkLayout.NetworkNode node)
    {
        QueueAction(delegate
        {
            this.SendValue(value, node);
        }, FeatureSet.Lanralin.Value, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// The enabled flag and pulse width go out together in a single PwmCtrl action; no period is
    /// passed, so SendPwmState receives only these two values and the node.
    /// </summary>
    internal void QueuePwm(bool featureEnabled, int pwmWidthValue, NetworkLayout.NetworkNode node)
    {
        QueueAction(delegate
        {
            this.SendPwmState(featureEnabled, pwmWidthValue, node);
        }, FeatureSet.Lanralin.PwmCtrl, ReadWriteStatus.Write, node);
    }
    #endregion
}
