/*
 * Adds an ignore-toggle-limits flag on top of the brown-out level. It is read as one byte at
 * IGNORE_TOGGLE_LIMITS_LEVEL_ADDR in FEATURE_MB and written as the
 * TOUCH_AND_DIM_IGNORE_TOGGLE_LIMITS_CMD command entry in CONTROLS_CMD_MB. The write is virtual,
 * and EnabledFeature replaces it with a direct memory-bank write. The queue methods clear the
 * table and then queue the read or write, and OnIgnoreToggleLimitsRead turns the byte it receives
 * into a bool row.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;

internal class IgnoreToggleLimitsFeature : BrownOutLevelFeature
{
    protected const byte TOUCH_AND_DIM_IGNORE_TOGGLE_LIMITS_CMD = 120; // 0x78
    protected const byte IGNORE_TOGGLE_LIMITS_LEVEL_ADDR = 5; // 0x05

    public IgnoreToggleLimitsFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        // The table is stored under the IgnoreToggleLimits key, next to the brown-out table the
        // base constructor already added.
        DataTable ignoreToggleLimitsTable = new DataTable(TouchAndDim.IgnoreToggleLimits);
        ignoreToggleLimitsTable.Columns.Add(TouchAndDim.IgnoreToggleLimits, typeof(bool));
        FeatureData.Add(TouchAndDim.IgnoreToggleLimits, ignoreToggleLimitsTable);
    }

    /// <summary>
    /// Calling this directly skips the clear that QueueReadIgnoreToggleLimits does, so the new row
    /// is added after any rows already there.
    /// </summary>
    internal void ReadIgnoreToggleLimits(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, IGNORE_TOGGLE_LIMITS_LEVEL_ADDR, 1, OnIgnoreToggleLimitsRead, node);
    }

    internal void QueueReadIgnoreToggleLimits(NetworkNode node)
    {
        FeatureData[TouchAndDim.IgnoreToggleLimits].Clear();
        QueueAction(() => ReadIgnoreToggleLimits(node), TouchAndDim.IgnoreToggleLimits, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteIgnoreToggleLimits(bool ignoreToggleLimits, NetworkNode node)
    {
        FeatureData[TouchAndDim.IgnoreToggleLimits].Clear();
        QueueAction(() => WriteIgnoreToggleLimits(ignoreToggleLimits, node), TouchAndDim.IgnoreToggleLimits, ReadWriteStatus.Write, node);
    }

    protected virtual void WriteIgnoreToggleLimits(bool ignoreToggleLimits, NetworkNode node)
    {
        // This command sends a one-byte payload, 1 for true and 0 for false, while the brown-out
        // command sends two bytes.
        byte[] data = new byte[1];
        data[0] = Convert.ToByte(ignoreToggleLimits);
        WriteCommandEntry(CONTROLS_CMD_MB, TOUCH_AND_DIM_IGNORE_TOGGLE_LIMITS_CMD, data, node, true);
    }

    protected void OnIgnoreToggleLimitsRead(CommunicationMessage message)
    {
        // Any nonzero byte becomes true, for example 0x01 or 0xFF.
        AddIgnoreToggleLimitsRow(Convert.ToBoolean(message.Data[0]));
    }

    protected void AddIgnoreToggleLimitsRow(bool ignoreToggleLimits)
    {
        FeatureData[TouchAndDim.IgnoreToggleLimits].Rows.Add(ignoreToggleLimits);
    }
}
