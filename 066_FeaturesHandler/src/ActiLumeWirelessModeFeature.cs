/*
 * Reads and writes one application mode's general settings and per-channel settings on a network
 * node, using two memory banks and a command entry bank. Each queueing method clears its DataTable
 * in FeatureData, builds an ordered list of actions and passes it to QueueActions with a read or
 * write status. A read first sends the mode command with a trailing 0x00 byte. It then reads bank
 * offsets whose responses are decoded into a buffer and added as a table row. A write validates
 * its input, sends the same command, unlocks the bank, writes the offsets, sends the command again
 * with a trailing 0x01 byte, and locks the bank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayerInterface;
using FeaturesHandler.Scripts;
using FeaturesHandler.Scripts.ActiLume;
using NetworkLayout;
using Utility;

class ActiLumeWirelessModeFeature : FeatureGenerics.Scripts.FeatureScript
{
    internal const string ScriptId = nameof(ActiLumeWirelessModeFeature);

    #region fields
    internal const ushort CONTROLS_APPLICATION_MODE_SETTINGS_MB = 0x6440;
    /// <summary>
    /// HandleGeneralDataResponse fills this field by field. It is replaced with a fresh instance at
    /// the start of each mode settings read, so values from an earlier read cannot reach the next
    /// row.
    /// </summary>
    internal ActiLumeWirelessModeGeneralData GeneralDataReadBuffer;
    /// <summary>
    /// Byte offsets inside the mode settings bank. HandleGeneralDataResponse also uses them as
    /// message addresses to tell responses apart, so each must stay distinct. TASK_LEVEL covers two
    /// bytes.
    /// </summary>
    const byte HOLD_TIME = 0x04;
    const byte PROLONG_TIME = 0x07;
    const byte POWER_UP = 0x09;
    const byte BACKGROUND_LEVEL = 0x0A;
    const byte TASK_LEVEL = 0x0E;
    /// <summary>
    /// ValidateAndQueueGroupData requires exactly this many entries, and WriteActiLumeModeGroupData
    /// rejects channel numbers above it.
    /// </summary>
    const int NUMBER_OF_CHANNELS = 1;
    /// <summary>
    /// Channel numbers start at 1, so the list index for a channel is the channel number minus one.
    /// </summary>
    const int CHANNEL = 1;
    const ushort CONTROLS_APPLICATION_MODE_CHANNEL_SETTINGS_MB = 0x6441;
    const byte BASIC_CONTROL_CONFIGURATION = 0x04;
    const ushort CONTROLS_COMMAND_ENTRY_MB = 0x643D;
    const byte APPLICATION_MODE_SETTINGS_CMD = 0x70;
    const byte APPLICATION_MODE_CHANNEL_SETTINGS_CMD = 0x71;
    /// <summary>
    /// Filled by ReadModeChannelSettingsMessage and replaced after each row is added.
    /// </summary>
    ActiLumeWirelessModeGroupData _groupDataReadBuffer;
    #endregion
    #region functions

    internal ActiLumeWirelessModeFeature(CommLayer.ICommunicationManager commManager) : base(commManager, null)
    {
        {
            // The column order must match the positional arguments in AddGeneralDataRow, because
            // DataRowCollection.Add fills columns by position.
            var generalDataTable = new DataTable(FeatureSet.ActiLumeWirelessMode.GeneralValues);
            generalDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.HoldTimer, typeof(int));
            generalDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.ProlongTimer, typeof(int));
            generalDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.LightStatusOnPowerUp, typeof(int));
            generalDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.ProlongTimeBackgroundLevel, typeof(int));
            generalDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.CalibratedSetpoint, typeof(int));
            FeatureData.Add(FeatureSet.ActiLumeWirelessMode.GeneralValues, generalDataTable);
        }
        {
            var groupDataTable = new DataTable();
            groupDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.GroupOccupancyMode, typeof(int));
            FeatureData.Add(FeatureSet.ActiLumeWirelessMode.GroupValues, groupDataTable);
        }
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { CONTROLS_APPLICATION_MODE_SETTINGS_MB, CONTROLS_APPLICATION_MODE_CHANNEL_SETTINGS_MB };
    }
    #region read

    /// <summary>
    /// The mode command is queued before the bank read. The five responses are then decoded by
    /// HandleGeneralDataResponse, which adds at most one row to GeneralValues.
    /// </summary>
    internal void QueueModeSettingsRead(int modeNumber, NetworkNode node)
    {
        string table = FeatureSet.ActiLumeWirelessMode.GeneralValues;
        FeatureData[table].Clear();
        GeneralDataReadBuffer = new ActiLumeWirelessModeGeneralData();

        var actions = new List<Action>
        {
            () => WriteModeSettings(modeNumber, node),
            () => ReadModeSettings(node),
        };

        QueueActions(actions, table, CommLayerInterface.ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Reads only channel CHANNEL. Its single one-byte read yields one row in GroupValues through
    /// ReadModeChannelSettingsMessage.
    /// </summary>
    internal void QueueChannelSettingsRead(int modeNumber, NetworkNode node)
    {
        string table = FeatureSet.ActiLumeWirelessMode.GroupValues;
        FeatureData[table].Clear();
        _groupDataReadBuffer = new ActiLumeWirelessModeGroupData();

        var actions = new List<Action>
        {
            () => WriteModeChannelSettings(CHANNEL, modeNumber, node),
            () => ReadModeChannelSettings(node),
        };
        QueueActions(actions, table, CommLayerInterface.ReadWriteStatus.Read, node);
    }
    #endregion

    #region write
    internal void ValidateAndQueueGeneralData(ActiLumeWirelessModeGeneralData generalData, int modeNumber,
        NetworkNode node)
    {
        if (generalData == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(5327));
        }
        // Upper limits come from ResourceReader. Each error message joins two resolved strings
        // through ScriptMessage6.
        if (generalData.HoldTimer < 0 || generalData.HoldTimer > ResourceReader.GetInt(96))
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(12885), StringResolver.GetString(5615)));
        }
        // Because && binds tighter than ||, this rejects negative values, values above GetInt(85),
        // and values strictly between GetInt(97) and GetInt(85). A value exactly equal to
        // GetInt(85) passes.
        if (generalData.ProlongTimer < 0 || generalData.ProlongTimer > ResourceReader.GetInt(97) && generalData.ProlongTimer < ResourceReader.GetInt(85) || generalData.ProlongTimer > ResourceReader.GetInt(85))
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(12895), StringResolver.GetString(5589)));
        }
        if (generalData.LightStatusOnPowerUp < 0 || generalData.LightStatusOnPowerUp > 1)
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(5598), StringResolver.GetString(5375)));
        }
        if (generalData.ProlongTimeBackgroundLevel < 0 || generalData.ProlongTimeBackgroundLevel > ResourceReader.GetInt(86))
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(12583), StringResolver.GetString(5552)));
        }
        if (generalData.CalibratedSetpoint < 0 || generalData.CalibratedSetpoint > ResourceReader.GetInt(95))
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15722), StringResolver.GetString(5350)));
        }

        // The write path clears the table but adds no row; only a later read fills it again.
        string table = FeatureSet.ActiLumeWirelessMode.GeneralValues;
        FeatureData[table].Clear();
        var actions = new List<Action>
        {
            () => WriteModeSettings(modeNumber, node),
            () => WriteActiLumeModeGeneralData(generalData, modeNumber, node)
        };

        QueueActions(actions, table, CommLayerInterface.ReadWriteStatus.Write, node);
    }

    internal void ValidateAndQueueGroupData(List<ActiLumeWirelessModeGroupData> groupData, int modeNumber,
        NetworkNode node)
    {
        if (groupData == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(5414));
        }

        // An empty list, or one with extra entries, is rejected before any action is queued.
        if (groupData.Count != NUMBER_OF_CHANNELS)
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage2, NUMBER_OF_CHANNELS));
        }
        // The step equals NUMBER_OF_CHANNELS, so with one channel only index 0 is checked. That is
        // the only entry the count check allows.
        for (var group = 0; group < NUMBER_OF_CHANNELS; group += NUMBER_OF_CHANNELS)
        {
            if (groupData[group].OccupancyMode < 0 || groupData[group].OccupancyMode > 2)
            {
                throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15810), StringResolver.GetString(5312)));
            }
        }

        string table = FeatureSet.ActiLumeWirelessMode.GroupValues;
        FeatureData[table].Clear();

        var actions = new List<Action>();
        for (var channel = 1; channel < NUMBER_OF_CHANNELS + 1; channel++)
        {
            // These copies give each lambda its own channel and entry. The for-loop variable is
            // shared across iterations, so without them the lambdas would all see its final value.
            var thisChannel = channel;
            var thisGroupData = groupData[channel - 1];
            actions.Add(() => WriteModeChannelSettings(thisChannel,
                modeNumber, node));
            actions.Add(() => WriteActiLumeModeGroupData(thisGroupData, thisChannel, modeNumber, node));
        }

        QueueActions(actions, table, CommLayerInterface.ReadWriteStatus.Write, node);
    }
    #endregion
    #endregion
    #region private functions for accessing the device

    /// <summary>
    /// Four one-byte reads and one two-byte read at TASK_LEVEL. All five share
    /// HandleGeneralDataResponse, which tells them apart by address.
    /// </summary>
    internal virtual void ReadModeSettings(NetworkNode node)
    {
        ReadMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, HOLD_TIME, 1, HandleGeneralDataResponse, node);
        ReadMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, PROLONG_TIME, 1, HandleGeneralDataResponse, node);
        ReadMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, POWER_UP, 1, HandleGeneralDataResponse, node);
        ReadMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, BACKGROUND_LEVEL, 1, HandleGeneralDataResponse, node);
        ReadMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, TASK_LEVEL, 2, HandleGeneralDataResponse, node);
    }

    internal virtual void WriteGeneralDataBanks(ActiLumeWirelessModeGeneralData generalData, NetworkNode node)
    {
        // The set point is sent big-endian. For example, 500 is 0x01F4 and becomes {0x01, 0xF4}.
        // Convert.ToUInt16 throws for values outside 0..65535.
        var calibratedSetPoint = BitConverter.GetBytes(Convert.ToUInt16(generalData.CalibratedSetpoint));
        var setPoint = BitConverter.IsLittleEndian ? calibratedSetPoint.Reverse().ToArray() : calibratedSetPoint;
        WriteMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, HOLD_TIME, new byte[] { (byte)generalData.HoldTimer }, node);
        WriteMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, PROLONG_TIME, new byte[] { (byte)generalData.ProlongTimer }, node);
        WriteMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, POWER_UP, new byte[] { (byte)generalData.LightStatusOnPowerUp }, node);
        WriteMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, BACKGROUND_LEVEL, new byte[] { (byte)generalData.ProlongTimeBackgroundLevel }, node);
        WriteMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, TASK_LEVEL, setPoint, node);
    }

    private void WriteActiLumeModeGeneralData(ActiLumeWirelessModeGeneralData generalData, int modeNumber, NetworkNode node)
    {
        // The bank is unlocked before the writes and locked after the command. The command with
        // trailing 0x01 follows the bank writes so it is sent after the new values are in place.
        UnlockMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, node);
        WriteGeneralDataBanks(generalData, node);
        var data = new byte[] { (byte)modeNumber, 0x01 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, APPLICATION_MODE_SETTINGS_CMD, data, node, true);
        LockMemoryBank(CONTROLS_APPLICATION_MODE_SETTINGS_MB, node);
    }

    private void WriteModeSettings(int modeNumber, NetworkNode node)
    {
        // Convert.ToByte throws OverflowException for a mode number outside 0..255. The trailing
        // 0x00 is what sets this command apart from the one sent after the bank writes.
        var data = new byte[] { Convert.ToByte(modeNumber), 0x00 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, APPLICATION_MODE_SETTINGS_CMD, data, node, true);
    }

    private void ReadModeChannelSettings(NetworkNode node)
    {
        ReadMemoryBank(CONTROLS_APPLICATION_MODE_CHANNEL_SETTINGS_MB, BASIC_CONTROL_CONFIGURATION, 1, ReadModeChannelSettingsMessage, node);
    }

    private void WriteModeChannelSettings(int channel, int modeNumber, NetworkNode node)
    {
        // The payload is the channel, the mode number and a trailing 0x00, mirroring
        // WriteModeSettings with the channel added in front.
        var data = new byte[] { Convert.ToByte(channel), Convert.ToByte(modeNumber), 0x00 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, APPLICATION_MODE_CHANNEL_SETTINGS_CMD, data, node, true);
    }

    private void WriteActiLumeModeGroupData(ActiLumeWirelessModeGroupData groupData, int group, int modeNumber, NetworkNode node)
    {
        // Only the upper bound is checked here; negative or zero channel numbers pass this test.
        if (group > NUMBER_OF_CHANNELS)
        {
            throw new InvalidOperationException(Strings.ScriptMessage5);
        }
        // OccupancyMode was range-checked to 0..2, so the cast to byte cannot truncate.
        byte occupancyMode = (byte)groupData.OccupancyMode;
        UnlockMemoryBank(CONTROLS_APPLICATION_MODE_CHANNEL_SETTINGS_MB, node);
        WriteMemoryBank(CONTROLS_APPLICATION_MODE_CHANNEL_SETTINGS_MB, BASIC_CONTROL_CONFIGURATION, new byte[] { occupancyMode }, node);
        var data = new byte[] { (byte)group, (byte)modeNumber, 0x01 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, APPLICATION_MODE_CHANNEL_SETTINGS_CMD, data, node, true);
        LockMemoryBank(CONTROLS_APPLICATION_MODE_CHANNEL_SETTINGS_MB, node);
    }

    /// <summary>
    /// The row is added only when the TASK_LEVEL response arrives. It therefore holds all five
    /// values only if the other four responses were handled before it. Addresses that match no
    /// offset are ignored.
    /// </summary>
    internal virtual void HandleGeneralDataResponse(CommunicationMessage message)
    {
        switch (message.Addr)
        {
            case HOLD_TIME:
                GeneralDataReadBuffer.HoldTimer = message.Data[0];
                break;
            case PROLONG_TIME:
                GeneralDataReadBuffer.ProlongTimer = message.Data[0];
                break;
            case POWER_UP:
                // Only bit 0 is kept, so a raw 0x03 is stored as 1.
                GeneralDataReadBuffer.LightStatusOnPowerUp = message.Data[0] & 0x01;
                break;
            case BACKGROUND_LEVEL:
                GeneralDataReadBuffer.ProlongTimeBackgroundLevel = message.Data[0];
                break;
            case TASK_LEVEL:
                // The high byte comes first, so Data {0x01, 0xF4} gives 256 + 244 = 500, the
                // reverse of WriteGeneralDataBanks.
                GeneralDataReadBuffer.CalibratedSetpoint = (message.Data[0] << 0x08) + message.Data[1];
                AddGeneralDataRow(GeneralDataReadBuffer);
                break;
        }
    }
    private void ReadModeChannelSettingsMessage(CommunicationMessage message)
    {
        if ((message.Addr == BASIC_CONTROL_CONFIGURATION))
        {
            // Only the low two bits are kept, so a raw 0x06 gives 2. The buffer is then renewed so
            // a later response starts from a clean instance.
            _groupDataReadBuffer.OccupancyMode = message.Data[0] & 0x03;
            AddActiLumeGroupData(_groupDataReadBuffer);
            _groupDataReadBuffer = new ActiLumeWirelessModeGroupData();
        }
    }

    #endregion
    #region convenience functions

    /// <summary>
    /// The values are passed in the same order as the columns created in the constructor.
    /// </summary>
    internal virtual void AddGeneralDataRow(ActiLumeWirelessModeGeneralData actiLumeModeGeneralData)
    {
        FeatureData[FeatureSet.ActiLumeWirelessMode.GeneralValues].Rows.Add(
            actiLumeModeGeneralData.HoldTimer,
            actiLumeModeGeneralData.ProlongTimer,
            actiLumeModeGeneralData.LightStatusOnPowerUp,
            actiLumeModeGeneralData.ProlongTimeBackgroundLevel,
            actiLumeModeGeneralData.CalibratedSetpoint);
    }

    private void AddActiLumeGroupData(ActiLumeWirelessModeGroupData actiLumeModeGroupData)
    {
        FeatureData[FeatureSet.ActiLumeWirelessMode.GroupValues].Rows.Add(actiLumeModeGroupData.OccupancyMode);
    }

    #endregion
}
