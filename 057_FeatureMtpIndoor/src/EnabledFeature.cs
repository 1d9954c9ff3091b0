/*
 * Keeps a therapy-enable flag for a network node as a one-column bool table in FeatureData, read
 * from and written to a single byte of the configuration memory bank. The public Read/Write
 * methods only clear the table and queue work. The queued overload then issues the memory-bank
 * request. For reads, the response arrives at the message overload, which adds the single row.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using static Utility.FeatureSet;

internal class EnabledFeature : ResistanceFeature
{
    internal EnabledFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        #region DataSets

        // The table is named by FeatureId but registered under the Enabled key, which later calls
        // use to find it.
        DataTable enabledTable = new DataTable(MtpIndoor.FeatureId);
        enabledTable.Columns.Add(MtpIndoor.Enabled, typeof(bool));
        FeatureData.Add(MtpIndoor.Enabled, enabledTable);

        #endregion
    }

    internal void ReadEnabled(NetworkNode node)
    {
        // The table is emptied before the read is queued, so it holds no value until the response
        // handler adds a row.
        FeatureData[MtpIndoor.Enabled].Rows.Clear();
        QueueAction(() => Enabled_Callback(node), MtpIndoor.Enabled, ReadWriteStatus.Read, node);
    }

    internal void WriteEnabled(bool enabled, NetworkNode node)
    {
        FeatureData[MtpIndoor.Enabled].Rows.Clear();
        QueueAction(() => Enabled_Callback(enabled, node), MtpIndoor.Enabled, ReadWriteStatus.Write, node);
    }

    private void Enabled_Callback(NetworkNode node)
    {
        // The message-taking overload is passed as the response handler for this one-byte read.
        ReadMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.TherapyEnableAddr, 1, Enabled_Callback, node);
    }

    private void Enabled_Callback(bool enabled, NetworkNode node)
    {
        byte[] config = new byte[1] { (byte)(enabled ? 1 : 0) };

        // The write is issued between unlocking and relocking the configuration bank.
        UnlockMemoryBank(MtpIndoor.CfgMemoryBank, node);
        WriteMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.TherapyEnableAddr, config, node);
        LockMemoryBank(MtpIndoor.CfgMemoryBank, node);
    }

    private void Enabled_Callback(CommunicationMessage message)
    {
        // Only a byte of exactly 1 counts as enabled, so 0x02 or 0xFF read back as false.
        bool enabled = (message.Data[0] == 1);
        FeatureData[MtpIndoor.Enabled].Rows.Add(enabled);
    }
}
