/*
 * Configures a line switch feature on a network node through the LineSwitchScript base. It writes
 * active and inactive levels with a polarity, an enabled flag and three fade timings, and reads
 * the enabled flag and fade timings back into DataTables held in FeatureData. The entry points
 * clear the matching table and hand a lambda to QueueAction, so the read or write runs later
 * through the base's memory-bank or command-entry methods. Each read passes a handler that turns
 * reply bytes into one table row. LineSwitchState and FadeStateHandler send writes as command
 * entries, while LineSwitchLevelHandler overrides those steps to read and write memory-bank fields
 * directly, with each write sequence between an unlock and a lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Utility;
using CommLayer;
using NetworkLayout;
using CommLayerInterface;
using FeatureGenerics;
using String = System.String;


/// <summary>
/// Writes both levels and the polarity as one packed buffer into the single bank it reports as
/// used, between unlocking and locking that bank.
/// </summary>
class LevelWriter : LineSwitchScript
{
    public LevelWriter(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        // Reports the same bank that ApplyLevels unlocks, writes and locks.
        return new List<ushort>() { (ushort)ConstantLookup.GetInt32Constant(9) };
    }

    protected override void ApplyLevels(int activeLevel, int inactiveLevel, int polarity, NetworkNode node)
    {
        byte[] writeData = new byte[ConstantLookup.GetInt32Constant(12)];
        // Each level is split into two bytes, one from the value shifted right and masked and one
        // from the value masked alone. The lookup chooses the slots, so this layout differs from
        // the one LineSwitchState builds.
        writeData[ConstantLookup.GetInt32Constant(2)] = (byte)((activeLevel >> ConstantLookup.GetInt32Constant(7)) & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(0)] = (byte)(activeLevel & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(3)] = (byte)((inactiveLevel >> ConstantLookup.GetInt32Constant(7)) & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(4)] = (byte)(inactiveLevel & ConstantLookup.GetInt32Constant(13));
        // The cast keeps only the low eight bits of polarity, so 257 would be stored as 1.
        writeData[ConstantLookup.GetInt32Constant(1)] = (byte)polarity;

        // Unlock, write and lock act on the same bank in this order, and the buffer goes to the
        // offset taken from lookup index 1.
        base.UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(1), writeData, node);
        base.LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }
}

/// <summary>
/// Keeps the cached enabled flag for a node in a one-column Enabled table and queues reads and
/// writes of it. Its virtual read, write and handle steps are the points that subclasses replace.
/// </summary>
class LineSwitchState : LineSwitchScript
{
    public LineSwitchState(ICommunicationManager commManager)
        : base(commManager)
    {
        // The table and its only column share the Enabled name, and AddEnabledRow depends on that
        // single column when it adds rows by position.
        DataTable enabledDataTable = new DataTable(FeatureSet.LineSwitch.Enabled);
        enabledDataTable.Columns.Add(FeatureSet.LineSwitch.Enabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.LineSwitch.Enabled, enabledDataTable);
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>();
    }

    internal void QueueEnabledRead(NetworkNode node)
    {
        // Clearing first leaves the table empty until the queued read's handler adds a fresh row,
        // so rows from an earlier read are gone.
        base.FeatureData[FeatureSet.LineSwitch.Enabled].Clear();
        // The lambda captures node, so ReadLineSwitchEnabled runs for that node only when the base
        // executes the queued action.
        base.QueueAction(() => ReadLineSwitchEnabled(node), FeatureSet.LineSwitch.Enabled, (CommLayerInterface.ReadWriteStatus)ConstantLookup.GetInt32Constant(3), node);
    }

    internal void QueueEnabledUpdate(bool enabled, NetworkNode node)
    {
        // Clearing here drops the cached state. It is read back only by a later QueueEnabledRead
        // call.
        base.FeatureData[FeatureSet.LineSwitch.Enabled].Clear();
        // The write also runs later through QueueAction, carrying the enabled value captured at
        // call time, and it is tagged with the same Enabled feature key as the read.
        base.QueueAction(() => WriteEnabledState(enabled, node), FeatureSet.LineSwitch.Enabled, (CommLayerInterface.ReadWriteStatus)ConstantLookup.GetInt32Constant(1), node);
    }

    protected override void ApplyLevels(int activeLevel, int inactiveLevel, int polarity, NetworkNode node)
    {
        byte[] writeData = new byte[ConstantLookup.GetInt32Constant(12)];
        // Uses the same two-byte split of each level as LevelWriter, but places the inactive
        // bytes, polarity and active bytes in other slots. The buffer is sent as a command entry
        // instead of being written to a bank.
        writeData[ConstantLookup.GetInt32Constant(2)] = (byte)((inactiveLevel >> ConstantLookup.GetInt32Constant(7)) & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(0)] = (byte)(inactiveLevel & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(3)] = (byte)polarity;
        writeData[ConstantLookup.GetInt32Constant(4)] = (byte)((activeLevel >> ConstantLookup.GetInt32Constant(7)) & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(1)] = (byte)(activeLevel & ConstantLookup.GetInt32Constant(13));

        // The final argument is a bool made by comparing a lookup value with zero.
        base.WriteCommandEntry((ushort)ConstantLookup.GetInt32Constant(14), (byte)ConstantLookup.GetInt32Constant(15), writeData, node, ConstantLookup.GetInt32Constant(0) != 0);
    }

    protected virtual void ReadLineSwitchEnabled(NetworkNode node)
    {
        // Passes HandleEnabledMessage to receive the reply. LineSwitchLevelHandler overrides this
        // to read from a different bank and address.
        base.ReadMemoryBank((ushort)ConstantLookup.GetInt32Constant(16), (byte)ConstantLookup.GetInt32Constant(17), (byte)ConstantLookup.GetInt32Constant(0), HandleEnabledMessage, node);
    }

    protected virtual void WriteEnabledState(bool enabled, NetworkNode node)
    {
        byte[] writeData = new byte[ConstantLookup.GetInt32Constant(3)];
        // One slot holds a fixed lookup value and another holds one of two lookup values chosen by
        // enabled. Any slot not set keeps the zero it had when the array was created.
        writeData[ConstantLookup.GetInt32Constant(0)] = (byte)ConstantLookup.GetInt32Constant(8);
        writeData[ConstantLookup.GetInt32Constant(2)] = enabled ? (byte)ConstantLookup.GetInt32Constant(0) : (byte)ConstantLookup.GetInt32Constant(2);

        base.WriteCommandEntry((ushort)ConstantLookup.GetInt32Constant(14), (byte)ConstantLookup.GetInt32Constant(3), writeData, node, ConstantLookup.GetInt32Constant(0) != 0);
    }

    protected virtual void HandleEnabledMessage(CommunicationMessage message)
    {
        // The flag is true when the masked reply byte is greater than a lookup threshold, so bits
        // outside the mask do not affect the result.
        bool LineSwitchEnabled = ((message.Data[ConstantLookup.GetInt32Constant(2)] & ConstantLookup.GetInt32Constant(18)) > ConstantLookup.GetInt32Constant(2));
        AddEnabledRow(LineSwitchEnabled);
    }

    /// <summary>
    /// Adds one row by position. Both HandleEnabledMessage versions call it, so the row has the
    /// same shape whatever the reply format.
    /// </summary>
    protected void AddEnabledRow(bool enabled)
    {
        object[] values = new object[ConstantLookup.GetInt32Constant(0)];
        values[ConstantLookup.GetInt32Constant(2)] = enabled;
        base.FeatureData[FeatureSet.LineSwitch.Enabled].Rows.Add(values);
    }
}

/// <summary>
/// Adds three fade timings to the enabled-state handling. It validates and queues their writes and
/// builds one table row from three separate bank reads, keeping the partial results in the fields
/// below.
/// </summary>
class FadeStateHandler : LineSwitchState
{
    /// <summary>
    /// These fields hold the parts of a fade read between replies, and only
    /// HandleFadeValuesResponse assigns them.
    /// </summary>
    private int _fadeOnTime;
    private int _switchOffDelayTime;
    private int _fadeOffTime;

    public FadeStateHandler(ICommunicationManager commManager)
        : base(commManager)
    {
        // LoadFadeValuesTable adds rows by position, so the slots it fills must line up with the
        // order of these columns.
        DataTable fadeValuesDataTable = new DataTable(FeatureSet.LineSwitch.FadeValues);
        fadeValuesDataTable.Columns.Add(FeatureSet.LineSwitch.FadeOnTime, typeof(int));
        fadeValuesDataTable.Columns.Add(FeatureSet.LineSwitch.SwitchOffDelayTime, typeof(int));
        fadeValuesDataTable.Columns.Add(FeatureSet.LineSwitch.FadeOffTime, typeof(int));
        base.FeatureData.Add(FeatureSet.LineSwitch.FadeValues, fadeValuesDataTable);
    }

    public override List<ushort> UsedMemoryBanks()
    {
        // Reports the bank that ReadFadeValues reads.
        return new List<ushort>() { (ushort)ConstantLookup.GetInt32Constant(9) };
    }

    internal void RefreshFadeValues(NetworkNode node)
    {
        // As in QueueEnabledRead, the table stays empty until the third fade reply builds a new
        // row.
        base.FeatureData[FeatureSet.LineSwitch.FadeValues].Clear();
        base.QueueAction(() => ReadFadeValues(node), FeatureSet.LineSwitch.FadeValues, (CommLayerInterface.ReadWriteStatus)ConstantLookup.GetInt32Constant(3), node);
    }

    internal void SetFadeValues(int fadeOnTime, int switchOffDelayTime, int fadeOffTime, NetworkNode node)
    {
        // All three values are checked before anything is queued, so an out-of-range value throws
        // ArgumentException and queues nothing. Unlike QueueEnabledUpdate, this method does not
        // clear the cached fade row, which keeps the last values read until RefreshFadeValues
        // runs.
        if (fadeOnTime < ConstantLookup.GetInt32Constant(2) || fadeOnTime > ConstantLookup.GetInt32Constant(19))
        {
            throw new ArgumentException(
                String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                              FeatureSet.LineSwitch.FadeOnTime, 0 + " and " + 255));
        }

        // The delay has its own upper bound, and its message quotes 0x3FFF (16383) rather than 255
        // because the delay is written as two bytes instead of one.
        if (switchOffDelayTime < ConstantLookup.GetInt32Constant(2) || switchOffDelayTime > ConstantLookup.GetInt32Constant(20))
        {
            throw new ArgumentException(
                String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                              FeatureSet.LineSwitch.SwitchOffDelayTime, "0 and " + 0x3FFF));
        }

        if (fadeOffTime < ConstantLookup.GetInt32Constant(2) || fadeOffTime > ConstantLookup.GetInt32Constant(19))
        {
            throw new ArgumentException(
                String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                              FeatureSet.LineSwitch.FadeOffTime, 0 + " and " + 255));
        }

        // The lambda captures the checked values and calls the virtual WriteFadeValues, so a
        // subclass override decides how they reach the node.
        QueueAction(() => WriteFadeValues(fadeOnTime, switchOffDelayTime, fadeOffTime, node), FeatureSet.LineSwitch.FadeValues, (CommLayerInterface.ReadWriteStatus)ConstantLookup.GetInt32Constant(1), node);
    }

    protected virtual void WriteFadeValues(int fadeOnTime, int switchOffDelayTime, int fadeOffTime, NetworkNode node)
    {
        // Each fade time goes in as a single byte, and the delay as a shifted-and-masked high part
        // plus a masked low part. One slot holds a fixed lookup value, and the whole buffer is
        // sent as one command entry.
        byte[] writeData = new byte[ConstantLookup.GetInt32Constant(12)];
        writeData[ConstantLookup.GetInt32Constant(2)] = (byte)fadeOffTime;
        writeData[ConstantLookup.GetInt32Constant(0)] = (byte)((switchOffDelayTime >> ConstantLookup.GetInt32Constant(7)) & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(3)] = (byte)(switchOffDelayTime & ConstantLookup.GetInt32Constant(13));
        writeData[ConstantLookup.GetInt32Constant(4)] = (byte)fadeOnTime;
        writeData[ConstantLookup.GetInt32Constant(1)] = (byte)ConstantLookup.GetInt32Constant(0);

        base.WriteCommandEntry((ushort)ConstantLookup.GetInt32Constant(14), (byte)ConstantLookup.GetInt32Constant(21), writeData, node, ConstantLookup.GetInt32Constant(0) != 0);
    }

    private void ReadFadeValues(NetworkNode node)
    {
        // Makes three reads of the same bank at three addresses, all using one handler, which
        // tells the replies apart by their address.
        base.ReadMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(22), (byte)ConstantLookup.GetInt32Constant(0), HandleFadeValuesResponse, node);
        base.ReadMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(23), (byte)ConstantLookup.GetInt32Constant(3), HandleFadeValuesResponse, node);
        base.ReadMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(24), (byte)ConstantLookup.GetInt32Constant(0), HandleFadeValuesResponse, node);
    }

    private void HandleFadeValuesResponse(CommunicationMessage message)
    {
        // A reply whose address matches none of the three is ignored.
        if (message.Addr == ConstantLookup.GetInt32Constant(22))
        {
            _fadeOnTime = message.Data[ConstantLookup.GetInt32Constant(2)];
        }
        else if (message.Addr == ConstantLookup.GetInt32Constant(23))
        {
            // Rebuilds the delay from two reply bytes: the first is shifted left by the same
            // lookup amount used to split it on write, and the second is added as the low part.
            _switchOffDelayTime = ((int)message.Data[ConstantLookup.GetInt32Constant(2)] << ConstantLookup.GetInt32Constant(7)) + (int)message.Data[ConstantLookup.GetInt32Constant(0)];
        }
        else if (message.Addr == ConstantLookup.GetInt32Constant(24))
        {
            // Only the third address builds a row, using whatever the fields hold at that moment,
            // so the other two replies must already have been handled for the row to reflect this
            // read.
            _fadeOffTime = message.Data[ConstantLookup.GetInt32Constant(2)];
            LoadFadeValuesTable(_fadeOnTime, _switchOffDelayTime, _fadeOffTime);
        }
    }

    private void LoadFadeValuesTable(int fadeOnTime, int switchOffDelayTime, int fadeOffTime)
    {
        // The row gets fade-on, delay and fade-off at slots chosen by the lookup.
        object[] values = new object[ConstantLookup.GetInt32Constant(4)];
        values[ConstantLookup.GetInt32Constant(2)] = fadeOnTime;
        values[ConstantLookup.GetInt32Constant(0)] = switchOffDelayTime;
        values[ConstantLookup.GetInt32Constant(3)] = fadeOffTime;
        base.FeatureData[FeatureSet.LineSwitch.FadeValues].Rows.Add(values);
    }
}

/// <summary>
/// Replaces the command-entry writes with direct field writes to one memory bank, and reads the
/// enabled flag and a min-dim value from banks. Each write method unlocks the bank first and locks
/// it last.
/// </summary>
class LineSwitchLevelHandler : FadeStateHandler
{
    internal LineSwitchLevelHandler(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    protected override void ApplyLevels(int activeLevel, int inactiveLevel, int polarity, NetworkNode node)
    {
        base.UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);

        // Each level is cast to ushort before conversion, so a value above 65535 wraps, and 70000
        // would be written as 4464.
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(1), Conversion.ToBigEndianByteArray((ushort)activeLevel), node);
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(8), Conversion.ToBigEndianByteArray((ushort)inactiveLevel), node);
        // Polarity is written as its own field from a buffer in which only one slot is set, cast
        // to a byte.
        byte[] polarityData = new byte[ConstantLookup.GetInt32Constant(0)];
        polarityData[ConstantLookup.GetInt32Constant(2)] = (byte)polarity;
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(7), polarityData, node);

        base.LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }

    protected override void WriteFadeValues(int fadeOnTime, int switchOffDelayTime, int fadeOffTime, NetworkNode node)
    {
        base.UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);

        // The fade times are written as single bytes and the delay as a converted ushort, at the
        // same three addresses that ReadFadeValues reads back.
        byte[] fadeOnData = new byte[ConstantLookup.GetInt32Constant(0)];
        fadeOnData[ConstantLookup.GetInt32Constant(2)] = (byte)fadeOnTime;
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(22), fadeOnData, node);
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(23), Conversion.ToBigEndianByteArray((ushort)switchOffDelayTime), node);
        byte[] fadeOffData = new byte[ConstantLookup.GetInt32Constant(0)];
        fadeOffData[ConstantLookup.GetInt32Constant(2)] = (byte)fadeOffTime;
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(24), fadeOffData, node);

        base.LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }

    protected override void WriteEnabledState(bool enabled, NetworkNode node)
    {
        base.UnlockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);

        byte[] enabledData = new byte[ConstantLookup.GetInt32Constant(0)];
        // Conversion.ToByte produces the stored byte, which this class's HandleEnabledMessage
        // reads back with Convert.ToBoolean.
        enabledData[ConstantLookup.GetInt32Constant(2)] = Conversion.ToByte(enabled);
        base.WriteMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(25), enabledData, node);

        base.LockMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), node);
    }

    protected override void ReadLineSwitchEnabled(NetworkNode node)
    {
        // Reads the flag from the bank and address that this class's WriteEnabledState writes.
        base.ReadMemoryBank((ushort)ConstantLookup.GetInt32Constant(9), (byte)ConstantLookup.GetInt32Constant(25), (byte)ConstantLookup.GetInt32Constant(0), HandleEnabledMessage, node);
    }

    protected override void ReadMinDimCommand(NetworkNode node)
    {
        // Fetches from another bank and sends the reply to HandleLevelMessage.
        base.ReadMemoryBank((ushort)ConstantLookup.GetInt32Constant(26), (byte)ConstantLookup.GetInt32Constant(1), (byte)ConstantLookup.GetInt32Constant(0), HandleLevelMessage, node);
    }

    protected override void HandleEnabledMessage(CommunicationMessage message)
    {
        // Convert.ToBoolean on a byte is true for any nonzero value, so 0 gives false while 1 and
        // 2 both give true, and no mask is applied as in the base handler.
        bool LineSwitchEnabled = Convert.ToBoolean(message.Data[ConstantLookup.GetInt32Constant(2)]);
        AddEnabledRow(LineSwitchEnabled);
    }

    protected void HandleLevelMessage(CommunicationMessage message)
    {
        // Widens one reply byte to int before passing it to AddMinDimRow, so the value always lies
        // between 0 and 255.
        AddMinDimRow((int)message.Data[ConstantLookup.GetInt32Constant(2)]);
    }
}
