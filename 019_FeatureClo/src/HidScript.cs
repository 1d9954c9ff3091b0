using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// Reads the CLO-HID enable state and writes its enable and reset entries; the device script says
/// where they live on the device.
/// </summary>
internal abstract class HidScript : FeatureScript
{
    protected HidScript(ICommunicationManager commManager) : base(commManager)
    {
        DataTable enabled = new DataTable(FeatureSet.CloHid.Enabled);
        enabled.Columns.Add(FeatureSet.CloHid.Enabled, typeof(bool));
        FeatureData.Add(FeatureSet.CloHid.Enabled, enabled);
    }

    protected abstract void ReadSceneResettingEnabledStatus(NetworkNode node);

    protected abstract void HandleMessage(CommunicationMessage message);

    protected abstract void WriteEnableEntry(bool enabled, NetworkNode node);

    protected abstract void WriteResetEntry(bool reset, NetworkNode node);

    internal void ReadEnabled(NetworkNode node)
    {
        FeatureData[FeatureSet.CloHid.Enabled].Clear();
        QueueAction(() => ReadSceneResettingEnabledStatus(node), FeatureSet.CloHid.Enabled, ReadWriteStatus.Read, node);
    }

    internal void WriteEnabled(bool enabled, NetworkNode node)
    {
        QueueAction(() => WriteEnableEntry(enabled, node), FeatureSet.CloHid.Enabled, ReadWriteStatus.Write, node);
    }

    internal void WriteReset(bool reset, NetworkNode node)
    {
        QueueAction(() => WriteResetEntry(reset, node), FeatureSet.CloHid.ResetEnabled, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Hands a reply read from the device to the device script.
    /// </summary>
    protected void NotifyRead(CommunicationMessage message)
    {
        HandleMessage(message);
    }

    /// <summary>
    /// Stores the enable state the device script took from the reply.
    /// </summary>
    protected void NotifyRead(bool enabled)
    {
        FeatureData[FeatureSet.CloHid.Enabled].Rows.Add(enabled);
    }
}
