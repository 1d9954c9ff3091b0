/*
 * Exposes a node's general and night-mode settings as two DataTables kept in FeatureData, and
 * moves them to and from two device memory banks. A read request clears its table, replaces the
 * read buffer and queues a batch of single-field bank reads. Each reply reaches OnGeneralMessage
 * or OnNightModeMessage, which fills the buffer field by field; the branch that sets the last
 * field appends the buffer as one table row. A write request is checked against ranges, then
 * queued as unlock, field writes, command entry and lock on the same bank.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using FeaturesHandler.Scripts.ActiLume;
using Strings = FeaturesHandler.Scripts.Strings;

using Utility;
using Utility.Types;

internal class ActiLumeWiredFeature : FeatureGenerics.Scripts.FeatureScript {
    /// <summary>
    /// Identifier for this script, taken from the class name so renaming the class changes it.
    /// </summary>
    internal const string ScriptId = nameof(ActiLumeWiredFeature);

    private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x643D;
    private const byte AREA_LIGHTING_CONTROL_SYSTEM_SETTINGS_CMD = 0x6F;

    // Dynamic settings.
    private const byte CONTROLS_DYNAMIC_SETTINGS = 0x6B;

    private const ushort FEATURE_MB = 0x643F;

    private const byte REGION = 0x04;
    private const byte APPLICATION_MODE = 0x05;
    private const byte CALIBRATED_SETPOINT = 0x06;
    private const byte IR_GROUP_ADDR = 0x09;
    private const byte OCCUPANCY_SHARING = 0x0A;
    private const byte CONFIGURATION = 0x0B;
    private const byte PRESENCE_SENSOR_SENSITIVITY = 0x0C;
    private const byte LOCAL_DAYLIGHT_SENSING = 0x0E;
    private const byte LOCAL_PRESENCE_SENSING = 0x0F;

    private const byte OUTPUT_CONFIGURATION = 0x11;

    private const byte DALI_OCCUPANCY_REPORTING = 0x12;

    // Night mode.
    private const ushort NIGHT_MODE_MB = 0x6407;
    private const byte NIGHT_MODE_HOLD_TIME = 0x04;
    private const byte NIGHT_MODE_PROLONG_TIME = 0x05;
    private const byte NIGHT_MODE_BACKGROUND_LEVEL = 0x06;

    // Data read buffers.
    private ActiLumeWiredGeneralData _generalDataReadBuffer;
    /// <summary>
    /// Read buffers hold the fields of one read pass; they start null and each Request*Read
    /// replaces them, so reply callbacks depend on a request having run first.
    /// </summary>
    private ActiLumeWiredNightModeData _nightModeDataReadBuffer;

    /// <summary>
    /// Passes a default CancellationToken to the base, so queued work here carries no cancellation
    /// of its own.
    /// </summary>
    internal ActiLumeWiredFeature(ICommunicationManager commManager) : base(commManager, default(CancellationToken)) {
        // The table name and the FeatureData key are the same FeatureSet value, which is how the
        // read, write and row methods find this table again.
        var tableGeneral = new System.Data.DataTable(FeatureSet.ActiLumeWiredGeneral.Values);

        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.Configuration, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.Mode, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.IrChannel, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.Region, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.OccupancySharing, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.LocalDaylightSensing, typeof(bool));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.LocalPresenceSensing, typeof(bool));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.PresenceSensorSensitivity, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.CalibratedSetpoint, typeof(int));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.SendHvacMessages, typeof(bool));
        tableGeneral.Columns.Add(FeatureSet.ActiLumeWiredGeneral.DaliOccupancyReporting, typeof(bool));

        // Columns are added in a fixed order, and AddGeneralRow fills rows by position, so any
        // change to this column order must be mirrored in the indices used there.
        FeatureData.Add(FeatureSet.ActiLumeWiredGeneral.Values, tableGeneral);

        var tableNightMode = new System.Data.DataTable(FeatureSet.ActiLumeWiredGeneral.NightModeValues);

        tableNightMode.Columns.Add(FeatureSet.ActiLumeWiredGeneral.NightModeHoldTime, typeof(int));
        tableNightMode.Columns.Add(FeatureSet.ActiLumeWiredGeneral.NightModeBackgroundLevel, typeof(int));
        tableNightMode.Columns.Add(FeatureSet.ActiLumeWiredGeneral.NightModeProlongTime, typeof(int));

        FeatureData.Add(FeatureSet.ActiLumeWiredGeneral.NightModeValues, tableNightMode);
    }

    /// <summary>
    /// Returns the two bank ids that ReadGeneralBanks/WriteGeneralBanks and
    /// ReadNightModeBanks/WriteNightModeBanks address, so these resource lookups must stay in step
    /// with those methods.
    /// </summary>
    public override List<UInt16> UsedMemoryBanks() {
        return new List<UInt16> { (UInt16)ResourceReader.GetInt(137), (UInt16)ResourceReader.GetInt(138) };
    }

    internal void RequestGeneralRead(NetworkNode node) {
        // Clearing first means the table holds only rows from this read pass, not from earlier
        // reads or writes.
        FeatureData[FeatureSet.ActiLumeWiredGeneral.Values].Clear();
        // A fresh buffer is needed because OnGeneralMessage fills fields one reply at a time and
        // then adds the whole object as a row; reusing the old one would mix values from two
        // passes.
        _generalDataReadBuffer = new ActiLumeWiredGeneralData();
        // The read is deferred: the lambda captures the node and runs when the queue reaches it,
        // tagged with the table key and a read status looked up from resources.
        QueueAction(() => ReadGeneralBanks(node), FeatureSet.ActiLumeWiredGeneral.Values, (ReadWriteStatus)ResourceReader.GetInt(3), node);
        return;
    }

    internal void RequestNightModeRead(NetworkNode node) {
        FeatureData[FeatureSet.ActiLumeWiredGeneral.NightModeValues].Clear();
        _nightModeDataReadBuffer = new ActiLumeWiredNightModeData();
        QueueAction(() => ReadNightModeBanks(node), FeatureSet.ActiLumeWiredGeneral.NightModeValues, (ReadWriteStatus)ResourceReader.GetInt(3), node);
        return;
    }

    /// <summary>
    /// Validates every field before anything is queued, so a bad value throws here and nothing is
    /// sent to the node.
    /// </summary>
    internal void WriteGeneralSettings(ActiLumeWiredGeneralData actiLumeWiredGeneralData, NetworkNode node) {
        if(actiLumeWiredGeneralData == null) {
            throw new ArgumentNullException(StringResolver.GetString(5558));
        }
        // Each check rejects a value below or above bounds taken from ResourceReader, and the
        // message names the field and its allowed range through StringResolver.
        if((actiLumeWiredGeneralData.Level < ResourceReader.GetInt(0)) || (actiLumeWiredGeneralData.Level > ResourceReader.GetInt(3))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15711), StringResolver.GetString(5312)));
        }
        if((actiLumeWiredGeneralData.Step < ResourceReader.GetInt(4)) || (actiLumeWiredGeneralData.Step > ResourceReader.GetInt(102))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15719), StringResolver.GetString(5521)));
        }
        if((actiLumeWiredGeneralData.Offset < ResourceReader.GetInt(0)) || (actiLumeWiredGeneralData.Offset > ResourceReader.GetInt(46))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15766), StringResolver.GetString(5889)));
        }
        if((actiLumeWiredGeneralData.Duration < ResourceReader.GetInt(0)) || (actiLumeWiredGeneralData.Duration > ResourceReader.GetInt(4))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15742), StringResolver.GetString(5375)));
        }
        if((actiLumeWiredGeneralData.Interval < ResourceReader.GetInt(0)) || (actiLumeWiredGeneralData.Interval > ResourceReader.GetInt(3))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15804), StringResolver.GetString(5312)));
        }
        // Unlike the range checks above, Priority is accepted only at exactly two values: zero or
        // the single resource value.
        if((actiLumeWiredGeneralData.Priority != 0) && (actiLumeWiredGeneralData.Priority != ResourceReader.GetInt(3))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(12413), StringResolver.GetString(5524)));
        }
        // The general table is emptied on write, so it stays empty until the next
        // RequestGeneralRead fills it from the device.
        FeatureData[FeatureSet.ActiLumeWiredGeneral.Values].Clear();
        // Queued with a different status value than reads, and the lambda captures the caller's
        // data object, so later changes to that object before the action runs would be written.
        QueueAction(() => WriteGeneralBanks(actiLumeWiredGeneralData, node), FeatureSet.ActiLumeWiredGeneral.Values, (ReadWriteStatus)ResourceReader.GetInt(21), node);
        return;
    }

    /// <summary>
    /// Same pattern as WriteGeneralSettings: null and range checks, then clear the table and queue
    /// the bank writes.
    /// </summary>
    internal void WriteNightModeSettings(ActiLumeWiredNightModeData nightModeData, NetworkNode node) {
        if(nightModeData == null) {
            throw new ArgumentNullException(StringResolver.GetString(5533));
        }
        if((nightModeData.StartHour < ResourceReader.GetInt(4)) || (nightModeData.StartHour > ResourceReader.GetInt(45))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(5515), StringResolver.GetString(5618)));
        }
        // Intensity passes if it lies inside the range or equals one extra resource value outside
        // it; only values that are both out of range and not that value throw.
        if(((nightModeData.Intensity < ResourceReader.GetInt(0)) || (nightModeData.Intensity > ResourceReader.GetInt(32))) && (nightModeData.Intensity != ResourceReader.GetInt(85))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(5622), StringResolver.GetString(5602)));
        }
        if((nightModeData.EndHour < ResourceReader.GetInt(0)) || (nightModeData.EndHour > ResourceReader.GetInt(46))) {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(12583), StringResolver.GetString(5889)));
        }
        // Clearing here leaves the night-mode table empty until RequestNightModeRead runs again.
        FeatureData[FeatureSet.ActiLumeWiredGeneral.NightModeValues].Clear();
        QueueAction(() => WriteNightModeBanks(nightModeData, node), FeatureSet.ActiLumeWiredGeneral.NightModeValues, (ReadWriteStatus)ResourceReader.GetInt(21), node);
        return;
    }

    /// <summary>
    /// Builds a positional row: each resource index selects the column slot for one property, and
    /// slots left unset stay null in the array.
    /// </summary>
    protected void AddGeneralRow(ActiLumeWiredGeneralData actiLumeWiredGeneralData) {
        var tableRows = FeatureData[FeatureSet.ActiLumeWiredGeneral.Values].Rows;
        // The array length comes from ResourceReader; DataRowCollection.Add throws if it is longer
        // than the table's column count.
        var rowValues = new object[ResourceReader.GetInt(17)];

        rowValues[ResourceReader.GetInt(0)] = actiLumeWiredGeneralData.Level;
        rowValues[ResourceReader.GetInt(4)] = actiLumeWiredGeneralData.Step;
        rowValues[ResourceReader.GetInt(3)] = actiLumeWiredGeneralData.Offset;
        rowValues[ResourceReader.GetInt(62)] = actiLumeWiredGeneralData.Duration;
        rowValues[ResourceReader.GetInt(21)] = actiLumeWiredGeneralData.Interval;
        rowValues[ResourceReader.GetInt(52)] = actiLumeWiredGeneralData.IsEnabled;
        rowValues[ResourceReader.GetInt(32)] = actiLumeWiredGeneralData.IsVisible;
        rowValues[ResourceReader.GetInt(46)] = actiLumeWiredGeneralData.Priority;
        rowValues[ResourceReader.GetInt(45)] = actiLumeWiredGeneralData.Count;
        rowValues[ResourceReader.GetInt(18)] = actiLumeWiredGeneralData.IsActive;
        rowValues[ResourceReader.GetInt(69)] = actiLumeWiredGeneralData.IsLocked;
        // Adds one row per completed read pass; it is called from OnGeneralMessage, not by readers
        // directly.
        tableRows.Add(rowValues);

        return;
    }

    /// <summary>
    /// Same positional scheme as AddGeneralRow, for the three night-mode values.
    /// </summary>
    protected void AddNightModeRow(ActiLumeWiredNightModeData nightModeData) {
        var tableRows = FeatureData[FeatureSet.ActiLumeWiredGeneral.NightModeValues].Rows;
        var rowValues = new object[ResourceReader.GetInt(62)];

        rowValues[ResourceReader.GetInt(0)] = nightModeData.StartHour;
        rowValues[ResourceReader.GetInt(4)] = nightModeData.EndHour;
        rowValues[ResourceReader.GetInt(3)] = nightModeData.Intensity;
        tableRows.Add(rowValues);
        return;
    }

    /// <summary>
    /// Issues one read per field on the general bank; the address operand picks the field and the
    /// last operand the length, and every reply is routed to OnGeneralMessage.
    /// </summary>
    protected void ReadGeneralBanks(NetworkNode node) {
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(21), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(52), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        // This read asks for a different length than the others, and its reply is decoded in
        // OnGeneralMessage from two data bytes rather than one.
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(32), (byte)ResourceReader.GetInt(3), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(18), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(69), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(17), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(51), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(47), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(79), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(14), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(5), (byte)ResourceReader.GetInt(4), OnGeneralMessage, node);
        return;
    }

    /// <summary>
    /// Three reads on the night-mode bank, starting at the same base address that
    /// OnNightModeMessage subtracts to pick the field.
    /// </summary>
    protected void ReadNightModeBanks(NetworkNode node) {
        ReadMemoryBank((ushort)ResourceReader.GetInt(138), (byte)ResourceReader.GetInt(21), (byte)ResourceReader.GetInt(4), OnNightModeMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(138), (byte)ResourceReader.GetInt(52), (byte)ResourceReader.GetInt(4), OnNightModeMessage, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(138), (byte)ResourceReader.GetInt(32), (byte)ResourceReader.GetInt(4), OnNightModeMessage, node);
        return;
    }

    /// <summary>
    /// Field addresses match the ones ReadGeneralBanks uses, so a value written here is what the
    /// next read returns.
    /// </summary>
    protected void WriteGeneralBanks(ActiLumeWiredGeneralData actiLumeWiredGeneralData, NetworkNode node) {
        byte[] commandEntryData = null;

        // All field writes sit between this unlock and the final lock of the same bank.
        UnlockMemoryBank((ushort)ResourceReader.GetInt(137), node);

        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(21), CreateByteData(actiLumeWiredGeneralData.Duration), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(52), CreateByteData(actiLumeWiredGeneralData.Step), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(18), CreateByteData(actiLumeWiredGeneralData.Offset), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(69), CreateByteData(actiLumeWiredGeneralData.Interval), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(17), CreateByteData(actiLumeWiredGeneralData.Level), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(51), CreateByteData(actiLumeWiredGeneralData.Priority), node);
        // Booleans are stored as one of two resource values; OnGeneralMessage reads true only when
        // the byte equals the same value written here for true, so any other byte reads back as
        // false.
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(47), CreateByteData(actiLumeWiredGeneralData.IsEnabled ? ResourceReader.GetInt(4) : ResourceReader.GetInt(0)), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(79), CreateByteData(actiLumeWiredGeneralData.IsVisible ? ResourceReader.GetInt(4) : ResourceReader.GetInt(0)), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(14), CreateByteData(actiLumeWiredGeneralData.IsActive ? ResourceReader.GetInt(4) : ResourceReader.GetInt(0)), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(137), (byte)ResourceReader.GetInt(5), CreateByteData(actiLumeWiredGeneralData.IsLocked ? ResourceReader.GetInt(4) : ResourceReader.GetInt(0)), node);

        // After all field writes, a command entry on a separate bank is sent with its own one-byte
        // payload, before the bank is locked.
        commandEntryData = CreateByteData(ResourceReader.GetInt(4));
        WriteCommandEntry((ushort)ResourceReader.GetInt(139), (byte)ResourceReader.GetInt(125), commandEntryData, node, ResourceReader.GetInt(4) != 0);

        // Locking last closes the sequence that the unlock above opened.
        LockMemoryBank((ushort)ResourceReader.GetInt(137), node);
        return;
    }

    /// <summary>
    /// Same unlock, write, command entry, lock order as WriteGeneralBanks, on the night-mode bank
    /// with a different command entry address.
    /// </summary>
    protected void WriteNightModeBanks(ActiLumeWiredNightModeData nightModeData, NetworkNode node) {
        byte[] commandEntryData = null;

        UnlockMemoryBank((ushort)ResourceReader.GetInt(138), node);

        WriteMemoryBank((ushort)ResourceReader.GetInt(138), (byte)ResourceReader.GetInt(21), CreateByteData(nightModeData.StartHour), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(138), (byte)ResourceReader.GetInt(52), CreateByteData(nightModeData.Intensity), node);
        WriteMemoryBank((ushort)ResourceReader.GetInt(138), (byte)ResourceReader.GetInt(32), CreateByteData(nightModeData.EndHour), node);

        // The command entry address differs from the general write's, so each settings group sends
        // its own command.
        commandEntryData = CreateByteData(ResourceReader.GetInt(4));
        WriteCommandEntry((ushort)ResourceReader.GetInt(139), (byte)ResourceReader.GetInt(101), commandEntryData, node, ResourceReader.GetInt(4) != 0);

        LockMemoryBank((ushort)ResourceReader.GetInt(138), node);
        return;
    }

    /// <summary>
    /// Builds a payload whose length comes from ResourceReader and whose first slot holds the value
    /// cut to its low eight bits; the cast does not check range, so 300 becomes 44 (300 minus 256).
    /// </summary>
    private static byte[] CreateByteData(int value) {
        var data = new byte[ResourceReader.GetInt(4)];
        data[ResourceReader.GetInt(0)] = (byte)value;
        return data;
    }

    /// <summary>
    /// Decodes one read reply into the read buffer by its address offset from the bank base; for
    /// example a reply whose Addr is the base plus 7 sets Level. Offsets not listed are ignored.
    /// </summary>
    protected void OnGeneralMessage(CommunicationMessage message) {
        // The subtracted base is the same resource value used as the first read address, so case
        // numbers are offsets within the bank.
        switch(message.Addr - ResourceReader.GetInt(21)) {
            case 0:
                _generalDataReadBuffer.Duration = message.Data[ResourceReader.GetInt(0)];
                return;
            case 1:
                _generalDataReadBuffer.Step = message.Data[ResourceReader.GetInt(0)];
                return;
            case 2:
                // Count spans two bytes: the first data byte is shifted left by a resource amount
                // and the second byte is added, which is why its read requests a different length.
                _generalDataReadBuffer.Count = (message.Data[ResourceReader.GetInt(0)] << ResourceReader.GetInt(45)) + message.Data[ResourceReader.GetInt(4)];
                return;
            case 5:
                _generalDataReadBuffer.Offset = message.Data[ResourceReader.GetInt(0)];
                return;
            case 6:
                _generalDataReadBuffer.Interval = message.Data[ResourceReader.GetInt(0)];
                return;
            case 7:
                _generalDataReadBuffer.Level = message.Data[ResourceReader.GetInt(0)];
                return;
            case 8:
                _generalDataReadBuffer.Priority = message.Data[ResourceReader.GetInt(0)];
                return;
            case 10:
                // Flags compare the byte to the same resource value WriteGeneralBanks stores for
                // true.
                _generalDataReadBuffer.IsEnabled = message.Data[ResourceReader.GetInt(0)] == ResourceReader.GetInt(4);
                return;
            case 11:
                _generalDataReadBuffer.IsVisible = message.Data[ResourceReader.GetInt(0)] == ResourceReader.GetInt(4);
                return;
            case 13:
                _generalDataReadBuffer.IsActive = message.Data[ResourceReader.GetInt(0)] == ResourceReader.GetInt(4);
                return;
            case 14:
                _generalDataReadBuffer.IsLocked = message.Data[ResourceReader.GetInt(0)] == ResourceReader.GetInt(4);
                // This branch ends the pass: once IsLocked arrives the buffer is added as a row,
                // so fields whose replies come later are missing from that row.
                AddGeneralRow(_generalDataReadBuffer);
                break;
        }
    }

    /// <summary>
    /// Same offset decoding as OnGeneralMessage, for the night-mode bank; other offsets are
    /// ignored.
    /// </summary>
    protected void OnNightModeMessage(CommunicationMessage message) {
        switch(message.Addr - ResourceReader.GetInt(21)) {
            case 0:
                _nightModeDataReadBuffer.StartHour = message.Data[ResourceReader.GetInt(0)];
                return;
            case 1:
                _nightModeDataReadBuffer.Intensity = message.Data[ResourceReader.GetInt(0)];
                return;
            case 2:
                _nightModeDataReadBuffer.EndHour = message.Data[ResourceReader.GetInt(0)];
                // The EndHour reply completes the night-mode pass and appends the buffer as the
                // table's row.
                AddNightModeRow(_nightModeDataReadBuffer);
                return;
        }
    }
}
