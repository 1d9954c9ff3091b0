/*
 * Adds two single-byte settings, occupancy mode and eco level, both kept in the DevConfig bank.
 * The constructor registers a one-column byte DataTable for each setting in FeatureData. Each
 * Queue method clears that table and then hands a read or write action to QueueAction, keyed by
 * the setting name. Read replies go to ReadMemoryBankComplete, which routes them by address and
 * appends the byte as a row. Writes use the unlock, write, lock sequence.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using System.Data;

internal class OccupancyDaylightFeature : OccupancyDaylightBase
{
    #region  Constructors ----------------------------------------------------------------------------

    internal OccupancyDaylightFeature(ICommunicationManager commManager)
        : base(commManager)

    {
        DataTable EcoLevelDataTable;

        // The table name, the column name and the FeatureData key are all the same setting key,
        // and the Queue methods look the table up by that key.
        DataTable OccupancyDataTable = new DataTable(FeatureSet.OccupancyDaylight.OccupancyMode);
        OccupancyDataTable.Columns.Add(FeatureSet.OccupancyDaylight.OccupancyMode, typeof(byte));
        FeatureData.Add(FeatureSet.OccupancyDaylight.OccupancyMode, OccupancyDataTable);


       EcoLevelDataTable = new DataTable(FeatureSet.OccupancyDaylight.EcoLevel);
        EcoLevelDataTable.Columns.Add(FeatureSet.OccupancyDaylight.EcoLevel, typeof(byte));
        FeatureData.Add(FeatureSet.OccupancyDaylight.EcoLevel, EcoLevelDataTable);
    }

    #endregion

    #region Public Methods ------------------------------------------------------------------------------


    /// <summary>
    /// This Function Reads the Occupancy Mode from the Device
    /// </summary>
    /// <param name="node"></param>
    internal void QueueOccupancyModeRead(NetworkNode node)
    {
        // The table is cleared before queueing, so afterwards it holds only the reply to this
        // read.
        FeatureData[FeatureSet.OccupancyDaylight.OccupancyMode].Clear();
        // Operation.Read is cast through byte to ReadWriteStatus, the status type QueueAction
        // takes.
        QueueAction(() => ReadOccupancyMode(node), FeatureSet.OccupancyDaylight.OccupancyMode, (ReadWriteStatus)(byte)Constants.Operation.Read, node);
    }
    /// <summary>
    /// This function reads the Eco Level from the Device
    /// </summary>
    /// <param name="node"></param>
    internal void QueueEcoLevelRead(NetworkNode node)
    {
        FeatureData[FeatureSet.OccupancyDaylight.EcoLevel].Clear();
        QueueAction(() => ReadEcoLevel(node), FeatureSet.OccupancyDaylight.EcoLevel, (ReadWriteStatus)(byte)Constants.Operation.Read, node);
    }

    /// <summary>
    /// This funtion writes ths Occupancy Mode Value onto Device
    /// </summary>
    /// <param name="occupancyMode"></param>
    /// <param name="node"></param>
    internal void QueueOccupancyModeWrite(byte occupancyMode, NetworkNode node)
    {
        // A write also clears the table; no row follows, because only read replies add rows.
        FeatureData[FeatureSet.OccupancyDaylight.OccupancyMode].Clear();
        QueueAction(() => WriteOccupancyMode(occupancyMode, node), FeatureSet.OccupancyDaylight.OccupancyMode, (ReadWriteStatus)(byte)Constants.Operation.Write, node);
    }
    /// <summary>
    /// This function writes the eco Level Value onto device
    /// </summary>
    /// <param name="ecoLevel"></param>
    /// <param name="node"></param>
    internal void QueueEcoLevelWrite(byte ecoLevel, NetworkNode node)
    {
        FeatureData[FeatureSet.OccupancyDaylight.EcoLevel].Clear();
        QueueAction(() => WriteEcoLevel(ecoLevel, node), FeatureSet.OccupancyDaylight.EcoLevel, (ReadWriteStatus)(byte)Constants.Operation.Write, node);
    }
    #endregion

    #region Private Methods ------------------------------------------------------------------------------

    private void ReadOccupancyMode(NetworkNode node)
    {
        // One byte is read at the OccupancyMode offset, and the reply lands in
        // ReadMemoryBankComplete.
        ReadMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)Constants.MemoryAddress.OccupancyMode,
            1, ReadMemoryBankComplete, node);
    }
    private void ReadEcoLevel(NetworkNode node)
    {
        // This shares the reply handler with ReadOccupancyMode, so the two are told apart only by
        // the address in the reply.
        ReadMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)Constants.MemoryAddress.EcoLevel,
            1, ReadMemoryBankComplete, node);
    }

    private void WriteOccupancyMode(byte occupancyMode, NetworkNode node)
    {
        // The bank is unlocked before the one-byte write and locked again afterwards.
        UnlockMemoryBank(Constants.MemoryBankAddress.DevConfig, node);
        byte[] data = new byte[1];
        data[0] = occupancyMode;
        WriteMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)(Constants.MemoryAddress.OccupancyMode), data, node);
        LockMemoryBank(Constants.MemoryBankAddress.DevConfig, node);
    }

    private void WriteEcoLevel(byte ecoLevel, NetworkNode node)
    {
        // The same unlock, write, lock sequence is used, here targeting the EcoLevel offset.
        UnlockMemoryBank(Constants.MemoryBankAddress.DevConfig, node);
        byte[] data = new byte[1];
        data[0] = ecoLevel;
        WriteMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)(Constants.MemoryAddress.EcoLevel), data, node);
        LockMemoryBank(Constants.MemoryBankAddress.DevConfig, node);
    }


    private void ReadMemoryBankComplete(CommunicationMessage message)
    {
        // Replies are routed by address rather than bank, because both settings live in DevConfig.
        var address = message.Addr;

        // A reply whose address matches neither setting adds nothing to either table.
        if (address == Constants.MemoryAddress.OccupancyMode)
        {
            // Data[0] is the single byte requested, stored as the table's only column.
            FeatureData[FeatureSet.OccupancyDaylight.OccupancyMode].Rows.Add(message.Data[0]);

        }
        else if (message.Addr == Constants.MemoryAddress.EcoLevel)
        {
            FeatureData[FeatureSet.OccupancyDaylight.EcoLevel].Rows.Add(message.Data[0]);
        }
    }

    #endregion
}
