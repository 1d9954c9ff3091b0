/*
 * Defines the device-side script for the two OsGlb settings, occupancy sharing and group light
 * behaviour. The abstract base creates one single-column table per setting, a bool and a byte, and
 * queues reads and writes under the shared OsGlb.Values name. The memory-bank subclass reads two
 * bytes from a fixed bank and offset and decodes them into those tables. It writes the same
 * two-byte layout back.
 */
using CommLayerInterface;
using System.Collections.Generic;
using System.Data;
using Utility.Types;

internal abstract class OsGlbFeatureScript : FeatureGenerics.Scripts.FeatureScript
{
    protected OsGlbFeatureScript(CommLayer.ICommunicationManager commManager)
        : base(commManager, null)
    {
        {
            DataTable dataTable = new DataTable(Utility.FeatureSet.OsGlb.OccupancySharingEnabled);


            dataTable.Columns.Add(Utility.FeatureSet.OsGlb.OccupancySharingEnabled, typeof(bool));


            this.FeatureData.Add(Utility.FeatureSet.OsGlb.OccupancySharingEnabled, dataTable);


        }
        {
            DataTable dataTable = new DataTable(Utility.FeatureSet.OsGlb.GroupLightBehavior);


            dataTable.Columns.Add(Utility.FeatureSet.OsGlb.GroupLightBehavior, typeof(byte));


            this.FeatureData.Add(Utility.FeatureSet.OsGlb.GroupLightBehavior, dataTable);


        }
    }

    internal void QueueRead(NetworkLayout.NetworkNode node)
    {
        {
            // Both tables are cleared before each read, so the row that OnReceivedData adds is the
            // only one when the data handler reads Rows[0].
            this.FeatureData[Utility.FeatureSet.OsGlb.OccupancySharingEnabled].Clear();
            this.FeatureData[Utility.FeatureSet.OsGlb.GroupLightBehavior].Clear();
            // Reads wait for a response and writes wait for a notify ack. Both queue under
            // OsGlb.Values, the name HandleFeatureDataReceived checks.
            this.QueueAction(() => this.ReadFeatureBank(node), Utility.FeatureSet.OsGlb.Values, ReadWriteStatus.WaitingForResponse, node);
        }
    }
    protected abstract void ReadFeatureBank(NetworkLayout.NetworkNode node);

    internal void QueueWrite(byte[] data, NetworkLayout.NetworkNode node)
    {
        {
            this.QueueAction(() => this.WriteFeatureBank(data, node), Utility.FeatureSet.OsGlb.Values, ReadWriteStatus.WaitingForNotifyAck, node);
        }
    }
    protected abstract void WriteFeatureBank(byte[] data, NetworkLayout.NetworkNode node);
}
internal class OsGlbMemoryScript : OsGlbFeatureScript
{
    private const ushort FEATURE_MB = 24832;
    private const byte ADVANCED_GROUPING_SETTINGS_START = 4;

    public OsGlbMemoryScript(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { FEATURE_MB };
    }

    protected override void ReadFeatureBank(NetworkLayout.NetworkNode node)
    {
        {
            // Requests 2 bytes starting at offset 4: first the enable flag, then the light
            // behaviour, in the same order WriteConfiguration packs them.
            this.ReadMemoryBank(FEATURE_MB, ADVANCED_GROUPING_SETTINGS_START, 2, OnReceivedData, node);
        }
    }

    protected override void WriteFeatureBank(byte[] data, NetworkLayout.NetworkNode node)
    {
        {
            // All three calls run in this order inside one queued action, so the write always sits
            // between the unlock and the lock of the same bank.
            this.UnlockMemoryBank(FEATURE_MB, node);
            this.WriteMemoryBank(FEATURE_MB, ADVANCED_GROUPING_SETTINGS_START, data, node);
            this.LockMemoryBank(FEATURE_MB, node);
        }
    }

    private void OnReceivedData(CommunicationMessage message)
    {
        // Only a byte equal to 1 decodes as enabled; 0, 2 or 255 all give false. The second byte
        // is stored unchanged.
        this.FeatureData[Utility.FeatureSet.OsGlb.OccupancySharingEnabled].Rows.Add(message.Data[0] == (byte)1);
        this.FeatureData[Utility.FeatureSet.OsGlb.GroupLightBehavior].Rows.Add(message.Data[1]);
    }
}
