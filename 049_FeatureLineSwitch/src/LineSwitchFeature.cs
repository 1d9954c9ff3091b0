/*
 * Keeps three one-column DataTables in FeatureData (an enabled flag, a delay time and a value) and
 * fills them from node memory. The internal methods queue a delegate through QueueAction, tagged
 * with the table key, a ReadWriteStatus and the node. Read methods clear their table first. Each
 * queued read calls ReadMemoryBank with a bank, an address and a byte count taken from
 * ConstantLookup, and names a callback that decodes the reply into a new row. Each queued write
 * encodes its value into bytes and runs between UnlockMemoryBank and LockMemoryBank on the same
 * bank.
 */
using CommLayer;
using FeatureGenerics;
using NetworkLayout;
using System;
using System.Data;
using Utility;
using CommLayerInterface;

internal class LineSwitchFeature : LineSwitchLevelHandler
{
    internal LineSwitchFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        // Each table is named and keyed by the same FeatureSet constant and holds one column of
        // that name, so the read callbacks can find it by that key and add one row per reply.
        var levelTwoEnabledTable = new DataTable(FeatureSet.LineSwitch.LevelTwoEnabled);
        levelTwoEnabledTable.Columns.Add(FeatureSet.LineSwitch.LevelTwoEnabled, typeof(bool));
        this.FeatureData.Add(FeatureSet.LineSwitch.LevelTwoEnabled, levelTwoEnabledTable);

        var levelTwoDelayTimeTable = new DataTable(FeatureSet.LineSwitch.LevelTwoDelayTime);
        levelTwoDelayTimeTable.Columns.Add(FeatureSet.LineSwitch.LevelTwoDelayTime, typeof(int));
        this.FeatureData.Add(FeatureSet.LineSwitch.LevelTwoDelayTime, levelTwoDelayTimeTable);

        var levelTwoValueTable = new DataTable(FeatureSet.LineSwitch.LevelTwoValue);
        levelTwoValueTable.Columns.Add(FeatureSet.LineSwitch.LevelTwoValue, typeof(int));
        this.FeatureData.Add(FeatureSet.LineSwitch.LevelTwoValue, levelTwoValueTable);
    }

    // Methods - Internal
    internal void ReadEnabledState(NetworkNode node)
    {
        // Clearing before queuing means any row found later comes from this read rather than an
        // earlier one.
        this.FeatureData[FeatureSet.LineSwitch.LevelTwoEnabled].Clear();

        QueueAction(() => this.ReadLevelTwoEnabled(node), FeatureSet.LineSwitch.LevelTwoEnabled, ReadWriteStatus.ReadString, node);
    }

    internal void WriteEnabledState2(bool enabled, NetworkNode node)
    {
        // The enabled table is also cleared on write, while WriteDelayTime and WriteLevelTwoValue
        // leave their tables as they are.
        this.FeatureData[FeatureSet.LineSwitch.LevelTwoEnabled].Clear();

        QueueAction(() => this.WriteLevelTwoEnabled(enabled, node), FeatureSet.LineSwitch.LevelTwoEnabled, ReadWriteStatus.WriteRead, node);
    }

    internal void ReadDelayTime(NetworkNode node)
    {
        this.FeatureData[FeatureSet.LineSwitch.LevelTwoDelayTime].Clear();

        QueueAction(
            () => this.ReadLevelTwoDelayTime(node),
            FeatureSet.LineSwitch.LevelTwoDelayTime,
            ReadWriteStatus.ReadString,
            node);
    }

    internal void ReadLevelTwoValue(NetworkNode node)
    {
        this.FeatureData[FeatureSet.LineSwitch.LevelTwoValue].Clear();

        QueueAction(
            () => this.ReadLevelTwoValueMemory(node),
            FeatureSet.LineSwitch.LevelTwoValue,
            ReadWriteStatus.ReadString,
            node);
    }

    /// <summary>
    /// No clear here, so rows from an earlier read stay in the table until the next read clears it.
    /// </summary>
    internal void WriteDelayTime(int levelTwoDelayTime, NetworkNode node)
    {
        QueueAction(
            () => this.WriteLevelTwoDelayTime(levelTwoDelayTime, node),
            FeatureSet.LineSwitch.LevelTwoDelayTime,
            ReadWriteStatus.WriteRead,
            node);
    }

    internal void WriteLevelTwoValue(int levelTwo, NetworkNode node)
    {
        QueueAction(
            () => this.WriteLevelTwoValueMemory(levelTwo, node),
            FeatureSet.LineSwitch.LevelTwoValue,
            ReadWriteStatus.WriteRead,
            node);
    }

    // Methods - Private
    private void ReadLevelTwoEnabled(NetworkNode node)
    {
        // Reads one byte, and the reply goes to OnReadLevelTwoEnabled.
        this.ReadMemoryBank(
            (ushort)ConstantLookup.GetInt32Constant(9),
            (byte)ConstantLookup.GetInt32Constant(27),
            (byte)1,
            this.OnReadLevelTwoEnabled,
            node);
    }

    private void ReadLevelTwoDelayTime(NetworkNode node)
    {
        // Reads two bytes, and OnReadLevelTwo tells this reply apart from the value read by
        // comparing message.Addr with constant 28.
        this.ReadMemoryBank(
            (ushort)ConstantLookup.GetInt32Constant(9),
            (byte)ConstantLookup.GetInt32Constant(28),
            (byte)2,
            this.OnReadLevelTwo,
            node);
    }

    private void ReadLevelTwoValueMemory(NetworkNode node)
    {
        // Uses the same callback as the delay read, and the reply is told apart by constant 29.
        this.ReadMemoryBank(
            (ushort)ConstantLookup.GetInt32Constant(9),
            (byte)ConstantLookup.GetInt32Constant(29),
            (byte)2,
            this.OnReadLevelTwo,
            node);
    }

    private void WriteLevelTwoEnabled(bool enabled, NetworkNode node)
    {
        Byte[] enabledValue;
        // True is stored as 1 and false as 0, which matches the read side, where only 1 counts as
        // enabled.
        if (enabled)
            enabledValue = new Byte[] { 1 };
        else
            enabledValue = new Byte[] { 0 };

        // The write always sits between an unlock and a lock of the same bank, in that order.
        UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);

        WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(27), enabledValue, node);

        LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }

    private void WriteLevelTwoDelayTime(int secondDelayTime, NetworkNode node)
    {
        Byte[] dataToWrite = new Byte[2];
        // The high byte goes first. For example, 300 (0x012C) becomes {0x01, 0x2C}. Only the low
        // 16 bits are kept, so 70000 is stored as 4464 and -1 as 0xFFFF.
        dataToWrite[0] = (byte)(secondDelayTime >> 8 & 0xff);
        dataToWrite[1] = (byte)(secondDelayTime & 0xff);
        UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);

        WriteMemoryBank(
            (ushort)ConstantLookup.GetInt32Constant(9),
            (byte)ConstantLookup.GetInt32Constant(28),
            dataToWrite,
            node);

        LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }

    private void WriteLevelTwoValueMemory(int levelTwoValue, NetworkNode node)
    {
        // This uses the same two-byte, high-byte-first encoding as the delay time, with the same
        // 16-bit truncation.
        Byte[] dataToWrite = new Byte[2];
        dataToWrite[0] = (byte)(levelTwoValue >> 8 & 0xff);
        dataToWrite[1] = (byte)(levelTwoValue & 0xff);
        UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);

        WriteMemoryBank(
            (ushort)ConstantLookup.GetInt32Constant(9),
            (byte)ConstantLookup.GetInt32Constant(29),
            dataToWrite,
            node);

        LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }

    private void OnReadLevelTwoEnabled(CommunicationMessage message)
    {
        // Any first byte other than 1, such as 0 or 0xFF, is read as disabled.
        bool enabled = (message.Data[0] == 1);

        var rows = this.FeatureData[FeatureSet.LineSwitch.LevelTwoEnabled].Rows;
        rows.Add(enabled);
    }

    private void OnReadLevelTwo(CommunicationMessage message)
    {
        // A reply whose address matches neither constant adds no row.
        if (message.Addr == ConstantLookup.GetInt32Constant(28))
        {
            // The bytes are put back together high byte first: {0x01, 0x2C} gives 256 + 44 = 300.
            // The result is never negative and lies between 0 and 65535.
            var val = (message.Data[0] << 8) + message.Data[1];
            var rows = this.FeatureData[FeatureSet.LineSwitch.LevelTwoDelayTime].Rows;
            rows.Add(val);
        }
        else if (message.Addr == ConstantLookup.GetInt32Constant(29))
        {
            var val = (message.Data[0] << 8) + message.Data[1];
            var rows = this.FeatureData[FeatureSet.LineSwitch.LevelTwoValue].Rows;
            rows.Add(val);
        }
    }
}
