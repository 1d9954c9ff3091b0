/*
 * Adds an Enabled flag that is read from ENABLED_ADDR in FEATURE_MB. It also overrides the
 * brown-out and ignore-toggle-limits writes so they go straight into FEATURE_MB instead of through
 * command entries. Every write here follows the same three steps: unlock the bank, write one byte
 * at the field's address, lock it again. Reads go through ReadMemoryBank, and OnEnabledRead then
 * adds a row to the Enabled table. As with the other fields, the queue methods clear the Enabled
 * table before they queue work.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;
using Utility.Types;

internal class EnabledFeature : IgnoreToggleLimitsFeature
{
    private const byte ENABLED_ADDR = 6; // 0x06

    public EnabledFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        // This table is stored under the Enabled key. Its column is Enabled, and the queue and row
        // methods use that column.
        DataTable enabledTable = new DataTable(TouchAndDim.IgnoreToggleLimits);
        enabledTable.Columns.Add(TouchAndDim.Enabled, typeof(bool));
        FeatureData.Add(TouchAndDim.Enabled, enabledTable);
    }

    internal void QueueReadEnabled(NetworkNode node)
    {
        FeatureData[TouchAndDim.Enabled].Clear();
        QueueAction(() => ReadEnabled(node), TouchAndDim.Enabled, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteEnabled(bool enabled, NetworkNode node)
    {
        FeatureData[TouchAndDim.Enabled].Clear();
        QueueAction(() => WriteEnabled(enabled, node), TouchAndDim.Enabled, ReadWriteStatus.Write, node);
    }

    protected void ReadEnabled(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, OnEnabledRead, node);
    }

    protected void WriteEnabled(bool enabled, NetworkNode node)
    {
        // The bank is unlocked before the write and locked right after it, in that order, for each
        // field written.
        UnlockMemoryBank(FEATURE_MB, node);

        byte[] enabledData = new byte[1];
        // Convert.ToByte turns true into 1 and false into 0.
        enabledData[0] = Convert.ToByte(enabled);

        WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, enabledData, node);

        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void WriteBrownOutLevel(int brownOutLevel, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);

        byte[] brownOutLevelData = new byte[1];
        // Unlike the cast in BrownOutLevelFeature, Convert.ToByte throws an OverflowException for
        // values outside 0..255 instead of truncating them.
        brownOutLevelData[0] = Convert.ToByte(brownOutLevel);

        WriteMemoryBank(FEATURE_MB, BROWN_OUT_LEVEL_ADDR, brownOutLevelData, node);

        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void WriteIgnoreToggleLimits(bool ignoreToggleLimits, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);

        byte[] ignoreToggleLimitsData = new byte[1];
        ignoreToggleLimitsData[0] = Convert.ToByte(ignoreToggleLimits);

        WriteMemoryBank(FEATURE_MB, IGNORE_TOGGLE_LIMITS_LEVEL_ADDR, ignoreToggleLimitsData, node);

        LockMemoryBank(FEATURE_MB, node);
    }

    protected void OnEnabledRead(CommunicationMessage message)
    {
        // Convert.ToBoolean gives true for any nonzero byte, so both 1 and 2 read as enabled.
        AddEnabledRow(Convert.ToBoolean(message.Data[0]));
    }

    protected void AddEnabledRow(bool enabled)
    {
        FeatureData[TouchAndDim.Enabled].Rows.Add(enabled);
    }
}
