/*
 * Provides the shared plumbing for energy counter features. It creates the consumed and
 * consumed-total tables and turns caller requests into queued actions, while subclasses supply the
 * device reads, the reset command and the reply decoding. Each queue method empties its table
 * first, then hands QueueAction a closure plus the table name, the read or write status and the
 * node. The request therefore runs later, and its reply callback refills the table through the
 * Add...Row helpers.
 */
using System.Data;
using CommLayer;
using System;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using Utility.Types;

internal abstract class EnergyConsumedFeatureBase : FeatureScript
{
    /// <summary>
    /// Subclasses issue the device request here; the matching On...Received callback must decode
    /// the reply and call AddEnergyConsumedRow or AddEnergyConsumedTotalRow.
    /// </summary>
    protected abstract void RequestEnergyConsumed(NetworkLayout.NetworkNode node);
    protected abstract void RequestEnergyConsumedTotal(NetworkLayout.NetworkNode node);
    protected abstract void ResetEnergyReadingsCall(NetworkLayout.NetworkNode node);

    protected abstract void OnEnergyConsumedReceived(CommLayerInterface.CommunicationMessage message);
    protected abstract void OnEnergyConsumedTotalReceived(CommLayerInterface.CommunicationMessage message);

    protected EnergyConsumedFeatureBase(CommLayer.ICommunicationManager commManager)
        : base(commManager, (CancellationToken)null)
    {
        /// Energy Consumed
        DataTable receivedEnergyConsumedState = new DataTable(Utility.FeatureSet.EnergyMeter.EnergyConsumed);
        // Each table has a single UInt64 column named like the table, and FeatureData stores it
        // under that same name.
        receivedEnergyConsumedState.Columns.Add(Utility.FeatureSet.EnergyMeter.EnergyConsumed, typeof(System.UInt64));
        this.FeatureData.Add(Utility.FeatureSet.EnergyMeter.EnergyConsumed, receivedEnergyConsumedState);

        /// Energy Consumed Total
        DataTable receivedEnergyConsumedTotalState = new DataTable(Utility.FeatureSet.EnergyMeter.EnergyConsumedTotal);
        receivedEnergyConsumedTotalState.Columns.Add(Utility.FeatureSet.EnergyMeter.EnergyConsumedTotal, typeof(System.UInt64));
        this.FeatureData.Add(Utility.FeatureSet.EnergyMeter.EnergyConsumedTotal, receivedEnergyConsumedTotalState);
    }

    internal void QueueEnergyConsumedRead(NetworkLayout.NetworkNode node)
    {
        this.FeatureData[Utility.FeatureSet.EnergyMeter.EnergyConsumed].Clear();
        QueueAction(() => this.RequestEnergyConsumed(node),
                    Utility.FeatureSet.EnergyMeter.EnergyConsumed,
                    CommLayerInterface.ReadWriteStatus.Read, node);
    }

    internal void QueueEnergyConsumedTotalRead(NetworkLayout.NetworkNode node)
    {
        this.FeatureData[Utility.FeatureSet.EnergyMeter.EnergyConsumedTotal].Clear();
        QueueAction(() => this.RequestEnergyConsumedTotal(node),
                    Utility.FeatureSet.EnergyMeter.EnergyConsumedTotal,
                    CommLayerInterface.ReadWriteStatus.Read, node);
    }

    internal void ResetEnergyConsumed(NetworkLayout.NetworkNode node)
    {
        // The reset is queued as a write against the consumed table, which is cleared so that no
        // value from before the reset stays in it.
        this.FeatureData[Utility.FeatureSet.EnergyMeter.EnergyConsumed].Clear();
        QueueAction(() => this.ResetEnergyReadingsCall(node),
                    Utility.FeatureSet.EnergyMeter.EnergyConsumed,
                    CommLayerInterface.ReadWriteStatus.Write, node);
    }

    protected void AddEnergyConsumedRow(UInt64 energyConsumedValue)
    {
        this.FeatureData[Utility.FeatureSet.EnergyMeter.EnergyConsumed]
            .Rows.Add(energyConsumedValue);
    }

    protected void AddEnergyConsumedTotalRow(UInt64 energyConsumedTotalValue)
    {
        this.FeatureData[Utility.FeatureSet.EnergyMeter.EnergyConsumedTotal]
            .Rows.Add(energyConsumedTotalValue);
    }

}
