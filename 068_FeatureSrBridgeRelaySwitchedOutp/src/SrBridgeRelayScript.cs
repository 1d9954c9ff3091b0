/*
 * Base for relay-behavior scripts: it owns a one-column byte table under the relay-behavior key
 * and turns read and write requests into queued actions. The actual bank access is left to the two
 * abstract methods that a subclass provides.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

internal abstract class SrBridgeRelayScript : FeatureScript
{
    #region Script Function Definitions
    protected abstract void ReadRelayBehavior(NetworkNode node);
    protected abstract void WriteRelayBehavior(byte[] relayBehavior, NetworkNode node);
    #endregion

    protected SrBridgeRelayScript(ICommunicationManager commManager)
        : base(commManager)
    {
        // A single table stores read results; subclass read callbacks append rows to it.
        var dataTable = new DataTable(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior);
        FeatureData.Add(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, dataTable);

        dataTable.Columns.Add(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, typeof(byte));
    }

    internal void RequestRead(NetworkNode node)
    {
        // Clearing happens at once, before the read is queued, so stale rows from an earlier read
        // cannot be taken as the new value.
        FeatureData[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior].Clear();
        QueueAction(() => ReadRelayBehavior(node), FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, ReadWriteStatus.BackwardCompatibleRead, node);
    }

    internal void RequestWrite(byte[] relayBehavior, NetworkNode node)
    {
        // The lambda captures the array itself, so the write sends its contents as they are when
        // the action runs.
        QueueAction(() => WriteRelayBehavior(relayBehavior, node), FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, ReadWriteStatus.BackwardCompatibleWrite, node);
    }
}
