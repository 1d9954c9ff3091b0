using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CommLayer;
using CommLayerInterface;

using FeatureGenerics.Scripts;

using NetworkLayout;

using FeatureSet = Utility.FeatureSet;
using Strings = FeaturesHandler.Scripts.Strings;

/// <summary>
/// Script class for the ActiLume mode feature. Reads and writes the application mode settings,
/// the channel settings and the mode based and group based linking tables.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal class ActiLumeModeFeature : FeatureScript
{
    internal const string ScriptId = nameof(ActiLumeModeFeature);

    #region Constants

    /// <summary>
    /// The number of modes supported.
    /// </summary>
    private const int NUMBER_OF_MODES = 16;

    /// <summary>
    /// The number of channels supported. 
    /// </summary>
    private const int NUMBER_OF_CHANNELS = 5;

    /// <summary>
    /// The application mode settings memory bank.
    /// </summary>
    private const ushort APPLICATION_MODE_SETTINGS_MB = 25612;

    /// <summary>
    /// The delay time address.
    /// </summary>
    private const byte DELAY_TIME = 4;

    /// <summary>
    /// The prolong time address.
    /// </summary>
    private const byte PROLONG_TIME = 5;

    /// <summary>
    /// The grace address.
    /// </summary>
    private const byte GRACE = 6;

    /// <summary>
    /// The dim level address.
    /// </summary>
    private const byte DIM_LEVEL = 7;

    /// <summary>
    /// The manual override behaviour address.
    /// </summary>
    private const byte MAN_OVERRIDE_BEHAVIOUR = 8;

    /// <summary>
    /// The application mode channel settings memory bank.
    /// </summary>
    private const ushort APPLICATION_MODE_CHANNEL_SETTINGS_MB = 25613;

    /// <summary>
    /// The basic control configuration address.
    /// </summary>
    private const byte BASIC_CONTROL_CONFIGURATION = 4;

    /// <summary>
    /// The extended control configuration address.
    /// </summary>
    private const byte EXTENDED_CONTROL_CONFIGURATION = 5;

    /// <summary>
    /// The mode based linking memory bank.
    /// </summary>
    private const ushort MODE_BASED_LINKING_MB = 25614;

    /// <summary>
    /// The mode based link start address.
    /// </summary>
    private const byte MODE_BASED_LINKING_ADDR = 4;

    /// <summary>
    /// The group based linking memory bank.
    /// </summary>
    private const ushort GROUP_BASED_LINKING_MB = 25615;

    /// <summary>
    /// The group based start address.
    /// </summary>
    private const byte GROUP_BASED_LINKING_ADDR = 4;

    /// <summary>
    /// The controls command entry memory bank.
    /// </summary>
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 25602;

    /// <summary>
    /// The application mode settings command.
    /// </summary>
    private const byte APPLICATION_MODE_SETTINGS_CMD = 112;

    /// <summary>
    /// The application mode channel settings command.
    /// </summary>
    private const byte APPLICATION_MODE_CHANNEL_SETTINGS_CMD = 113;

    /// <summary>
    /// The mode based linking command.
    /// </summary>
    private const byte APPLICATION_MODE_MODEBASED_LINKING_CMD = 114;

    /// <summary>
    /// The group based linking command.
    /// </summary>
    private const byte APPLICATION_MODE_GROUPBASED_LINKING_CMD = 115;

    #endregion

    #region Fields

    /// <summary>
    /// If set to false, then the some of the settings are disabled.
    /// </summary>
    private readonly bool _fullFunctionality;

    /// <summary>
    /// Data buffer for reading <see cref="ChannelConfig"/>.
    /// </summary>
    private ChannelConfig _generalDataReadBuffer;

    /// <summary>
    /// Data buffer for reading <see cref="ControlStatus"/>.
    /// </summary>
    private ControlStatus _groupDataReadBuffer;

    /// <summary>
    /// Buffer value for activate daylight regulation.
    /// </summary>
    private bool _activateDaylightRegulationBuffer;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates the script and its feature data tables.
    /// </summary>
    /// <param name="commManager">Communication manager. This object will handle all device communications.</param>
    /// <param name="fullFunctionality">If set to false some settings are disabled.</param>
    internal ActiLumeModeFeature(ICommunicationManager commManager, bool fullFunctionality) :
        base(commManager, null)
    {
        // This flag decides which fields are validated and written, and whether the daylight bit
        // is read back before a channel write.
        _fullFunctionality = fullFunctionality;

        DataTable generalTable;
        DataTable groupTable;
        DataTable modeBasedLinkingTable;
        DataTable groupBasedLinkingTable;

        {
            // For general data:
            generalTable = new DataTable(FeatureSet.ActiLumeMode.GeneralValues);
            // Rows.Add fills columns by position, so this column order must stay in step with the
            // argument order in AddGeneralDataRow.
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.HoldTimer, typeof(int));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.ProlongTimer, typeof(int));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.SmartTimer, typeof(int));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.GraceTimer, typeof(int));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.GraceFading, typeof(bool));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.ProlongTimeBackgroundLevel, typeof(int));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.LightStatusOnPowerUp, typeof(int));
            generalTable.Columns.Add(FeatureSet.ActiLumeMode.RetentionTime, typeof(int));
        }

        {
            // For group data:
            groupTable = new DataTable();
            // The column order must stay in step with the argument order in AddGroupDataRow,
            // because Rows.Add is positional.
            groupTable.Columns.Add(FeatureSet.ActiLumeMode.GroupOccupancyMode, typeof(int));
            groupTable.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightOverride, typeof(bool));
            groupTable.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightSwitching, typeof(bool));
            groupTable.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightRegulation, typeof(bool));
            groupTable.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightOffset, typeof(int));
            groupTable.Columns.Add(FeatureSet.ActiLumeMode.GroupActivateDaylightRegulation, typeof(bool));
        }

        {
            // For mode based linking data:
            modeBasedLinkingTable = new DataTable();
            // The table has a single int column with one row per link value.
            modeBasedLinkingTable.Columns.Add(StringResolver.GetString(5316), typeof(int));
        }

        {
            // For group based linking data:
            groupBasedLinkingTable = new DataTable();
            groupBasedLinkingTable.Columns.Add(StringResolver.GetString(5316), typeof(int));
        }

        // Each table is registered under the same key that later Clear and Rows.Add calls use. A
        // missing key would make those lookups throw.
        FeatureData.Add(FeatureSet.ActiLumeMode.GeneralValues, generalTable);
        FeatureData.Add(FeatureSet.ActiLumeMode.GroupValues, groupTable);
        FeatureData.Add(FeatureSet.ActiLumeMode.ModeBasedLinking, modeBasedLinkingTable);
        FeatureData.Add(FeatureSet.ActiLumeMode.GroupBasedLinking, groupBasedLinkingTable);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns the memory banks used by this feature.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        // These are the four banks this feature reads and writes. The command entry bank is not
        // included.
        return new List<ushort>
        {
            APPLICATION_MODE_SETTINGS_MB,
            APPLICATION_MODE_CHANNEL_SETTINGS_MB,
            MODE_BASED_LINKING_MB,
            GROUP_BASED_LINKING_MB
        };
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Queries the application mode general settings. The mode is selected with the settings command and
    /// memory bank <see cref="APPLICATION_MODE_SETTINGS_MB"/> is read; the data is put to the feature data on receive.
    /// </summary>
    /// <param name="modeNumber">The mode number of the settings.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteModeSettings(int modeNumber, NetworkNode node)
    {
        string key = FeatureSet.ActiLumeMode.GeneralValues;
        // The table is cleared first so rows from an earlier request do not mix with the new read.
        FeatureData[key].Clear();
        // A fresh buffer keeps fields from an earlier read out of the row built by the receiver.
        _generalDataReadBuffer = new ChannelConfig();

        List<Action> actions = new List<Action>
        {
            () => SendModeSettingsCommand(modeNumber, node),
            () => ReadGeneralData(node)
        };

        // The select command must run before the read so the bank exposes the chosen mode.
        QueueActions(actions, key, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Queries the application mode channel settings of all channels. For each channel the channel
    /// settings command is sent and memory bank <see cref="APPLICATION_MODE_CHANNEL_SETTINGS_MB"/> is read.
    /// </summary>
    /// <param name="modeNumber">The mode number of the settings.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteChannelSettings(int modeNumber, NetworkNode node)
    {
        string key = FeatureSet.ActiLumeMode.GroupValues;
        FeatureData[key].Clear();
        // A fresh buffer is set before the first channel. The receiver replaces it after each
        // completed row.
        _groupDataReadBuffer = new ControlStatus();

        List<Action> actions = new List<Action>();

        for (int index = 0; index < NUMBER_OF_CHANNELS; index++)
        {
            // The channel number is copied per iteration so each queued lambda keeps its own
            // value. Capturing index directly would give every action the final loop value.
            int channel = index + 1;
            actions.Add(() => SendChannelSettingsCommand(channel, modeNumber, node));
            actions.Add(() => ReadGroupData(node));
        }

        // Each channel's select is paired with its own read, so the rows come out in channel order
        // 1 to 5.
        QueueActions(actions, key, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Queries the mode based linking table. It sends the linking command and reads memory bank
    /// <see cref="MODE_BASED_LINKING_MB"/>; the data is put to the feature data on receive.
    /// </summary>
    /// <param name="modeNumber">The mode number of the settings.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteModeLinkingCommands(int modeNumber, NetworkNode node)
    {
        string key = FeatureSet.ActiLumeMode.ModeBasedLinking;
        // Clearing the table prevents a second read from adding another sixteen rows to the old
        // ones.
        FeatureData[key].Clear();

        List<Action> actions = new List<Action>
        {
            () => SendModeBasedLinkingCommand(modeNumber, node),
            () => ReadModeBasedLinking(node)
        };

        QueueActions(actions, key, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Queries the group based linking table. It sends the linking command and reads memory bank
    /// <see cref="GROUP_BASED_LINKING_MB"/>; the data is put to the feature data on receive.
    /// </summary>
    /// <param name="modeNumber">The mode number of the settings.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteGroupLinkingCommands(int modeNumber, NetworkNode node)
    {
        string key = FeatureSet.ActiLumeMode.GroupBasedLinking;
        FeatureData[key].Clear();

        List<Action> actions = new List<Action>
        {
            () => SendGroupBasedLinkingCommand(modeNumber, node),
            () => ReadGroupBasedLinking(node)
        };

        QueueActions(actions, key, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Validates and writes the general settings of a mode.
    /// </summary>
    /// <param name="generalData">General settings data.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void ApplyGeneralData(ChannelConfig generalData, int modeNumber, NetworkNode node)
    {
        if (generalData == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(5327));
        }

        // Level is limited to 0..7 because it occupies three bits of the delay-time byte.
        if (generalData.ChannelLevel < 0 || generalData.ChannelLevel > 7)
        {
            throw new ArgumentException(
                string.Format(Strings.ScriptMessage6, StringResolver.GetString(12885), StringResolver.GetString(5889)));
        }

        if (generalData.ChannelPriority < 0 || generalData.ChannelPriority > 7)
        {
            throw new ArgumentException(
                string.Format(Strings.ScriptMessage6, StringResolver.GetString(12972), StringResolver.GetString(5889)));
        }

        int specialFadeValue = ResourceReader.GetInt(85);
        // The accepted fade values are 0..6 or exactly specialFadeValue. Anything from 7 up to one
        // below specialFadeValue is rejected, and so is anything above it.
        if (generalData.ChannelFade < 0
            || (generalData.ChannelFade > 6 && generalData.ChannelFade < specialFadeValue)
            || generalData.ChannelFade > specialFadeValue)
        {
            throw new ArgumentException(
                string.Format(Strings.ScriptMessage6, StringResolver.GetString(12895), StringResolver.GetString(5435)));
        }

        // Delay is limited to 0..3 because it occupies bits 3-4 of the delay-time byte.
        if (generalData.ChannelDelay < 0 || generalData.ChannelDelay > 3)
        {
            throw new ArgumentException(
                string.Format(Strings.ScriptMessage6, StringResolver.GetString(12874), StringResolver.GetString(5410)));
        }

        // Hold and mode are checked only in full mode because WriteGeneralData writes the grace
        // and manual override bytes only then.
        if (_fullFunctionality)
        {
            if (generalData.ChannelHold < 0 || generalData.ChannelHold > 7)
            {
                throw new ArgumentException(
                    string.Format(Strings.ScriptMessage6, StringResolver.GetString(12983), StringResolver.GetString(5889)));
            }

            if (generalData.ChannelMode < 0 || generalData.ChannelMode > 7)
            {
                throw new ArgumentException(
                    string.Format(Strings.ScriptMessage6, StringResolver.GetString(13045), StringResolver.GetString(5889)));
            }
        }

        string key = FeatureSet.ActiLumeMode.GeneralValues;
        // Clearing the table here leaves it empty after a write; it is filled again only by a
        // later read.
        FeatureData[key].Clear();

        List<Action> actions = new List<Action>
        {
            () => SendModeSettingsCommand(modeNumber, node),
            () => WriteGeneralData(generalData, modeNumber, node)
        };

        // Both actions run as one queued write, so the mode select always comes before the bank
        // write.
        QueueActions(actions, key, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Validates and writes the channel settings of a mode.
    /// </summary>
    /// <param name="groupData">Channel settings data, one entry per channel.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void ApplyGroupData(List<ControlStatus> groupData, int modeNumber, NetworkNode node)
    {
        if (groupData == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(5414));
        }

        // Exactly one entry per channel is required. The write loop indexes 0..4 without further
        // bounds checks.
        if (groupData.Count != NUMBER_OF_CHANNELS)
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage2, NUMBER_OF_CHANNELS));
        }

        for (int index = 0; index < NUMBER_OF_CHANNELS; index++)
        {
            // Value shares its byte with Count and is limited to 0..2 so it stays in bits 0-1.
            if (groupData[index].Value < 0 || groupData[index].Value > 2)
            {
                throw new ArgumentException(
                    string.Format(Strings.ScriptMessage6, StringResolver.GetString(15810), StringResolver.GetString(5312)));
            }

            if (index + 1 > 1)
            {
                if (groupData[index].Count < 0 || groupData[index].Count > 7)
                {
                    throw new ArgumentException(
                        string.Format(Strings.ScriptMessage6, StringResolver.GetString(12848), StringResolver.GetString(5889)));
                }
            }
        }

        string key = FeatureSet.ActiLumeMode.GroupValues;
        FeatureData[key].Clear();

        List<Action> actions = new List<Action>();

        for (int index = 0; index < NUMBER_OF_CHANNELS; index++)
        {
            // Without full functionality only channels 1 to 4 (index 0..3) are sent, and channel 5
            // is left as it is on the device.
            if (index > 3 && !_fullFunctionality)
            {
                continue;
            }

            // Same per-iteration copy as in the read path, so each queued command and write uses
            // its own channel number.
            int channel = index + 1;
            actions.Add(() => SendChannelSettingsCommand(channel, modeNumber, node));

            if (!_fullFunctionality)
            {
                // The daylight status read is queued between the channel select and the write.
                // WriteGroupData then reuses the flag the device already holds for this channel
                // instead of the value passed in.
                actions.Add(() => ReadDaylightStatus(node));
            }

            // The item is copied into a local so each queued lambda captures its own channel's
            // data. The for loop variable is shared across iterations, so a lambda reading
            // groupData[index] would run after the loop ends and see index 5.
            ControlStatus thisGroupData = groupData[index];
            actions.Add(() => WriteGroupData(thisGroupData, channel, modeNumber, node));
        }

        QueueActions(actions, key, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Validates and writes the mode based linking table.
    /// </summary>
    /// <param name="modeBasedLinkingData">One linking value per mode.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void ApplyGroupData(List<int> modeBasedLinkingData, int modeNumber, NetworkNode node)
    {
        if (modeBasedLinkingData == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(5392));
        }

        // Exactly sixteen values are required, since WriteModeBasedLinking reads indices 0..15.
        if (modeBasedLinkingData.Count != NUMBER_OF_MODES)
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage3, NUMBER_OF_MODES));
        }

        // Each link must fit in two bits, and 3 is excluded.
        if (modeBasedLinkingData.Any(value => value > 2 || value < 0))
        {
            throw new ArgumentException(
                string.Format(Strings.ScriptMessage6, StringResolver.GetString(5383), StringResolver.GetString(5347)));
        }

        string key = FeatureSet.ActiLumeMode.ModeBasedLinking;
        FeatureData[key].Clear();

        List<Action> actions = new List<Action>
        {
            () => SendModeBasedLinkingCommand(modeNumber, node),
            () => WriteModeBasedLinking(modeBasedLinkingData, modeNumber, node)
        };

        QueueActions(actions, key, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Validates and writes the group based linking table.
    /// </summary>
    /// <param name="groupBasedLinkingData">The two group based linking values.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void ApplyGroupBasedLinking(List<int> groupBasedLinkingData, int modeNumber, NetworkNode node)
    {
        if (groupBasedLinkingData == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(5498));
        }

        // Exactly two values are required, since WriteGroupBasedLinking reads indices 0 and 1.
        if (groupBasedLinkingData.Count != 2)
        {
            throw new ArgumentException(Strings.ScriptMessage1);
        }

        if (groupBasedLinkingData.Any(value => value > 2 || value < 0))
        {
            throw new ArgumentException(
                string.Format(Strings.ScriptMessage6, StringResolver.GetString(5456), StringResolver.GetString(5312)));
        }

        string key = FeatureSet.ActiLumeMode.GroupBasedLinking;
        FeatureData[key].Clear();

        List<Action> actions = new List<Action>
        {
            () => SendGroupBasedLinkingCommand(modeNumber, node),
            () => WriteGroupBasedLinking(groupBasedLinkingData, modeNumber, node)
        };

        QueueActions(actions, key, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Queues the application mode settings command for the given mode.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteModeCommand(int modeNumber, NetworkNode node)
    {
        // Convert.ToByte throws OverflowException if modeNumber is outside 0..255. This method
        // never checks modeNumber against NUMBER_OF_MODES.
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 2 };

        QueueAction(
            () => WriteCommandEntry(
                CONTROLS_COMMAND_ENTRY_MB,
                APPLICATION_MODE_SETTINGS_CMD,
                parameterBuffer,
                node,
                true),
            FeatureSet.ActiLumeMode.GeneralValues,
            ReadWriteStatus.Command,
            node);
    }

    /// <summary>
    /// Queues the application mode channel settings command for the given mode.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteChannelCommand(int modeNumber, NetworkNode node)
    {
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 2 };

        QueueAction(
            () => WriteCommandEntry(
                CONTROLS_COMMAND_ENTRY_MB,
                APPLICATION_MODE_CHANNEL_SETTINGS_CMD,
                parameterBuffer,
                node,
                true),
            FeatureSet.ActiLumeMode.GroupValues,
            ReadWriteStatus.Command,
            node);
    }

    /// <summary>
    /// Queues the mode based linking command for the given mode.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteModeLinkingCommand(int modeNumber, NetworkNode node)
    {
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 2 };

        QueueAction(
            () => WriteCommandEntry(
                CONTROLS_COMMAND_ENTRY_MB,
                APPLICATION_MODE_MODEBASED_LINKING_CMD,
                parameterBuffer,
                node,
                true),
            FeatureSet.ActiLumeMode.ModeBasedLinking,
            ReadWriteStatus.Command,
            node);
    }

    /// <summary>
    /// Queues the group based linking command for the given mode.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    internal void WriteGroupLinkingCommand(int modeNumber, NetworkNode node)
    {
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 2 };

        QueueAction(
            () => WriteCommandEntry(
                CONTROLS_COMMAND_ENTRY_MB,
                APPLICATION_MODE_GROUPBASED_LINKING_CMD,
                parameterBuffer,
                node,
                true),
            FeatureSet.ActiLumeMode.GroupBasedLinking,
            ReadWriteStatus.Command,
            node);
    }

    #endregion

    #region Device layer interaction

    /// <summary>
    /// Receives the daylight status and keeps the activate daylight regulation flag.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected void OnDaylightStatusReceived(CommunicationMessage message)
    {
        if (message.Addr == EXTENDED_CONTROL_CONFIGURATION)
        {
            // Only bit 3 of the extended byte is kept. It is the same bit that WriteGroupData sets
            // from activateDaylightRegulation.
            _activateDaylightRegulationBuffer = (message.Data[0] & 0x08) >> 3 == 1;
        }
    }

    /// <summary>
    /// Reads the daylight status from the channel settings memory bank.
    /// </summary>
    /// <param name="node">Device network node.</param>
    private void ReadDaylightStatus(NetworkNode node)
    {
        ReadMemoryBank(
            APPLICATION_MODE_CHANNEL_SETTINGS_MB,
            EXTENDED_CONTROL_CONFIGURATION,
            1,
            OnDaylightStatusReceived,
            node);
    }

    /// <summary>
    /// Adds the general settings to the feature data.
    /// </summary>
    /// <param name="generalData">General settings data.</param>
    private void AddGeneralDataRow(ChannelConfig generalData)
    {
        FeatureData[FeatureSet.ActiLumeMode.GeneralValues].Rows.Add(
            generalData.ChannelLevel,
            generalData.ChannelFade,
            generalData.ChannelDelay,
            generalData.ChannelHold,
            generalData.ChannelEnabled,
            generalData.ChannelPriority,
            generalData.ChannelGroup,
            generalData.ChannelMode);
    }

    /// <summary>
    /// Adds the settings of one channel to the feature data.
    /// </summary>
    /// <param name="groupData">Channel settings data.</param>
    private void AddGroupDataRow(ControlStatus groupData)
    {
        FeatureData[FeatureSet.ActiLumeMode.GroupValues].Rows.Add(
            groupData.Value,
            groupData.IsOn,
            groupData.IsReady,
            groupData.IsBusy,
            groupData.Count,
            groupData.IsError);
    }

    /// <summary>
    /// Adds the mode based linking values to the feature data.
    /// </summary>
    /// <param name="modeBasedLinkingData">Linking values.</param>
    private void AddModeBasedLinkingRows(IEnumerable<int> modeBasedLinkingData)
    {
        foreach (int value in modeBasedLinkingData)
        {
            FeatureData[FeatureSet.ActiLumeMode.ModeBasedLinking].Rows.Add(value);
        }
    }

    /// <summary>
    /// Adds the group based linking values to the feature data.
    /// </summary>
    /// <param name="groupBasedLinkingData">Linking values.</param>
    private void AddGroupBasedLinkingRows(IEnumerable<int> groupBasedLinkingData)
    {
        foreach (int value in groupBasedLinkingData)
        {
            FeatureData[FeatureSet.ActiLumeMode.GroupBasedLinking].Rows.Add(value);
        }
    }

    /// <summary>
    /// Reads the general settings from memory bank <see cref="APPLICATION_MODE_SETTINGS_MB"/>.
    /// </summary>
    /// <param name="node">Device network node.</param>
    private void ReadGeneralData(NetworkNode node)
    {
        // The reads are issued one byte at a time, in this order, to the same receiver. The last
        // read (MAN_OVERRIDE_BEHAVIOUR) is the one that adds the row.
        ReadMemoryBank(APPLICATION_MODE_SETTINGS_MB, DELAY_TIME, 1, GeneralDataReceiver, node);
        ReadMemoryBank(APPLICATION_MODE_SETTINGS_MB, PROLONG_TIME, 1, GeneralDataReceiver, node);
        ReadMemoryBank(APPLICATION_MODE_SETTINGS_MB, GRACE, 1, GeneralDataReceiver, node);
        ReadMemoryBank(APPLICATION_MODE_SETTINGS_MB, DIM_LEVEL, 1, GeneralDataReceiver, node);
        ReadMemoryBank(APPLICATION_MODE_SETTINGS_MB, MAN_OVERRIDE_BEHAVIOUR, 1, GeneralDataReceiver, node);
    }

    /// <summary>
    /// Reads the channel settings from memory bank <see cref="APPLICATION_MODE_CHANNEL_SETTINGS_MB"/>.
    /// </summary>
    /// <param name="node">Device network node.</param>
    private void ReadGroupData(NetworkNode node)
    {
        // The basic byte is read before the extended byte because the extended byte is the one
        // that closes the row in GroupDataReceiver.
        ReadMemoryBank(
            APPLICATION_MODE_CHANNEL_SETTINGS_MB,
            BASIC_CONTROL_CONFIGURATION,
            1,
            GroupDataReceiver,
            node);

        ReadMemoryBank(
            APPLICATION_MODE_CHANNEL_SETTINGS_MB,
            EXTENDED_CONTROL_CONFIGURATION,
            1,
            GroupDataReceiver,
            node);
    }

    /// <summary>
    /// Reads the mode based linking table.
    /// </summary>
    /// <param name="node">Device network node.</param>
    private void ReadModeBasedLinking(NetworkNode node)
    {
        // Four bytes hold the sixteen 2-bit mode links.
        ReadMemoryBank(MODE_BASED_LINKING_MB, MODE_BASED_LINKING_ADDR, 4, ModeBasedLinkingReceiver, node);
    }

    /// <summary>
    /// Reads the group based linking table.
    /// </summary>
    /// <param name="node">Device network node.</param>
    private void ReadGroupBasedLinking(NetworkNode node)
    {
        // One byte holds both group links.
        ReadMemoryBank(GROUP_BASED_LINKING_MB, GROUP_BASED_LINKING_ADDR, 1, GroupBasedLinkingReceiver, node);
    }

    /// <summary>
    /// Writes the general settings to the device.
    /// </summary>
    /// <param name="generalData">General settings data.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void WriteGeneralData(ChannelConfig generalData, int modeNumber, NetworkNode node)
    {
        // Bits 0-2 hold ChannelLevel and bits 3-4 hold ChannelDelay. This packing relies on the
        // range checks in ApplyGeneralData: level 0..7 fits in three bits and delay 0..3 fits in
        // two. Example: delay 2, level 5 gives (2 << 3) | 5 = 0x15 = 21.
        byte delayTimeByte = (byte)((generalData.ChannelDelay << 3) | generalData.ChannelLevel);
        // Bit 0 holds ChannelGroup and bits 1-3 hold ChannelPriority, which is checked to be 0..7.
        // Example: priority 3, group 1 gives (3 << 1) | 1 = 7. GeneralDataReceiver unpacks this
        // byte with masks 0x01 and 0x0E.
        byte dimLevelByte = (byte)((generalData.ChannelPriority << 1) | generalData.ChannelGroup);
        byte graceByte = 0;

        if (_fullFunctionality)
        {
            int graceFading = generalData.ChannelEnabled ? 1 : 0;
            // Bit 3 holds the grace fading flag and bits 0-2 hold ChannelHold, which is checked to
            // be 0..7 only in full mode. Example: enabled with hold 4 gives (1 << 3) | 4 = 12.
            graceByte = (byte)((graceFading << 3) | generalData.ChannelHold);
        }

        // Each write sequence unlocks the bank first, then writes the bytes, sends the command
        // entry and locks the bank last. The lock comes after the command.
        UnlockMemoryBank(APPLICATION_MODE_SETTINGS_MB, node);

        WriteMemoryBank(APPLICATION_MODE_SETTINGS_MB, DELAY_TIME, new[] { delayTimeByte }, node);
        WriteMemoryBank(APPLICATION_MODE_SETTINGS_MB, PROLONG_TIME, new[] { (byte)generalData.ChannelFade }, node);

        if (_fullFunctionality)
        {
            WriteMemoryBank(APPLICATION_MODE_SETTINGS_MB, GRACE, new[] { graceByte }, node);
        }

        WriteMemoryBank(APPLICATION_MODE_SETTINGS_MB, DIM_LEVEL, new[] { dimLevelByte }, node);

        if (_fullFunctionality)
        {
            WriteMemoryBank(
                APPLICATION_MODE_SETTINGS_MB,
                MAN_OVERRIDE_BEHAVIOUR,
                new[] { (byte)generalData.ChannelMode },
                node);
        }

        // The last parameter byte is 1 after a write. The Send*Command methods use 0 when
        // selecting data for reading, and the public Write*Command methods use 2.
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 1 };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_SETTINGS_CMD,
            parameterBuffer,
            node,
            true);

        LockMemoryBank(APPLICATION_MODE_SETTINGS_MB, node);
    }

    /// <summary>
    /// Writes the settings of one channel to the device.
    /// </summary>
    /// <param name="groupData">Channel settings data.</param>
    /// <param name="group">Channel number.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void WriteGroupData(ControlStatus groupData, int group, int modeNumber, NetworkNode node)
    {
        byte countBits = 0;
        // Only channels above 1 carry Count bits. ApplyGroupData also checks Count only for those
        // channels, so for channel 1 Count is never validated and never written.
        if (group > 1)
        {
            // Count moves to bits 2 and up, leaving bits 0-1 for Value (0..2). Example: value 2,
            // count 5 gives 2 | (5 << 2) = 22.
            countBits = (byte)(groupData.Count << 2);
        }

        byte basicByte = (byte)(groupData.Value | countBits);

        // In full mode bit 3 comes from the caller's IsError. Otherwise it comes from
        // _activateDaylightRegulationBuffer, which holds the bit read back for this channel just
        // before, so the device value is written back unchanged.
        bool activateDaylightRegulation =
            _fullFunctionality ? groupData.IsError : _activateDaylightRegulationBuffer;

        // Bits 0-3 are IsOn, IsReady, IsBusy and daylight regulation. GroupDataReceiver reads them
        // back with masks 0x01, 0x02, 0x04 and 0x08.
        byte extendedByte =
            (byte)((groupData.IsOn ? 1 : 0)
                   | ((groupData.IsReady ? 1 : 0) << 1)
                   | ((groupData.IsBusy ? 1 : 0) << 2)
                   | ((activateDaylightRegulation ? 1 : 0) << 3));

        UnlockMemoryBank(APPLICATION_MODE_CHANNEL_SETTINGS_MB, node);

        WriteMemoryBank(APPLICATION_MODE_CHANNEL_SETTINGS_MB, BASIC_CONTROL_CONFIGURATION, new[] { basicByte }, node);
        WriteMemoryBank(APPLICATION_MODE_CHANNEL_SETTINGS_MB, EXTENDED_CONTROL_CONFIGURATION, new[] { extendedByte }, node);

        // The channel command takes the channel first, then the mode, then the same trailing 1 as
        // the other write paths.
        byte[] parameterBuffer =
        {
            Convert.ToByte(group),
            Convert.ToByte(modeNumber),
            1,
        };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_CHANNEL_SETTINGS_CMD,
            parameterBuffer,
            node,
            true);

        LockMemoryBank(APPLICATION_MODE_CHANNEL_SETTINGS_MB, node);
    }

    /// <summary>
    /// Writes the mode based linking table to the device. Four linking values of two bits are packed per byte.
    /// </summary>
    /// <param name="modeBasedLinkingData">One linking value per mode.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void WriteModeBasedLinking(List<int> modeBasedLinkingData, int modeNumber, NetworkNode node)
    {
        byte[] data = new byte[4];

        for (int index = 0; index < data.Length; index++)
        {
            int offset = index * 4;
            // Each byte packs four 2-bit links, with the lowest mode in bits 0-1. Sixteen modes
            // therefore fill exactly four bytes, and every value was checked to be 0..2. Example:
            // links 1, 2, 0, 1 give 1 | 8 | 0 | 64 = 73.
            data[index] = (byte)(modeBasedLinkingData[offset]
                                 | (modeBasedLinkingData[offset + 1] << 2)
                                 | (modeBasedLinkingData[offset + 2] << 4)
                                 | (modeBasedLinkingData[offset + 3] << 6));
        }

        UnlockMemoryBank(MODE_BASED_LINKING_MB, node);

        WriteMemoryBank(MODE_BASED_LINKING_MB, MODE_BASED_LINKING_ADDR, data, node);

        byte[] parameterBuffer =
        {
            Convert.ToByte(modeNumber),
            1,
        };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_MODEBASED_LINKING_CMD,
            parameterBuffer,
            node,
            true);

        LockMemoryBank(MODE_BASED_LINKING_MB, node);
    }

    /// <summary>
    /// Writes the group based linking table to the device.
    /// </summary>
    /// <param name="groupBasedLinkingData">The two group based linking values.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void WriteGroupBasedLinking(List<int> groupBasedLinkingData, int modeNumber, NetworkNode node)
    {
        // The two links go into bits 0-1 and bits 2-3. Example: 2 and 1 give 2 | (1 << 2) = 6.
        byte data = (byte)(groupBasedLinkingData[0] | (groupBasedLinkingData[1] << 2));

        UnlockMemoryBank(GROUP_BASED_LINKING_MB, node);

        WriteMemoryBank(GROUP_BASED_LINKING_MB, GROUP_BASED_LINKING_ADDR, new[] { data }, node);

        byte[] parameterBuffer =
        {
            Convert.ToByte(modeNumber),
            1,
        };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_GROUPBASED_LINKING_CMD,
            parameterBuffer,
            node,
            true);

        LockMemoryBank(GROUP_BASED_LINKING_MB, node);
    }

    /// <summary>
    /// Parses the general settings and puts them to the feature data once the last address is received.
    /// </summary>
    /// <param name="message">Data (memory bank contents) of feedback.</param>
    [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
    private void GeneralDataReceiver(CommunicationMessage message)
    {
        switch (message.Addr)
        {
            case DELAY_TIME:
            {
                byte data = message.Data[0];
                _generalDataReadBuffer.ChannelLevel = data & 0x07;
                // The masked bits are shifted down by 3 so the value lines up with the packing in
                // WriteGeneralData.
                _generalDataReadBuffer.ChannelDelay = (data & ResourceReader.GetInt(13)) >> 3;
                break;
            }

            case PROLONG_TIME:
                _generalDataReadBuffer.ChannelFade = message.Data[0];
                break;

            case GRACE:
            {
                byte data = message.Data[0];
                _generalDataReadBuffer.ChannelHold = data & 0x07;
                _generalDataReadBuffer.ChannelEnabled = (data & 0x08) >> 3 == 1;
                break;
            }

            case DIM_LEVEL:
            {
                byte data = message.Data[0];
                _generalDataReadBuffer.ChannelGroup = data & 0x01;
                _generalDataReadBuffer.ChannelPriority = (data & 0x0E) >> 1;
                break;
            }

            case MAN_OVERRIDE_BEHAVIOUR:
                _generalDataReadBuffer.ChannelMode = message.Data[0];
                // The row is added only when the MAN_OVERRIDE_BEHAVIOUR byte arrives. This depends
                // on ReadGeneralData issuing its reads in address order with that address last, so
                // the earlier fields are already set.
                AddGeneralDataRow(_generalDataReadBuffer);
                break;
        }
    }

    /// <summary>
    /// Parses the channel settings and puts them to the feature data once the last address is received.
    /// </summary>
    /// <param name="message">Data (memory bank contents) of feedback.</param>
    [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
    private void GroupDataReceiver(CommunicationMessage message)
    {
        switch (message.Addr)
        {
            case BASIC_CONTROL_CONFIGURATION:
            {
                byte data = message.Data[0];
                _groupDataReadBuffer.Value = data & 0x03;
                // The masked bits are shifted down by 2, the inverse of the Count << 2 in
                // WriteGroupData.
                _groupDataReadBuffer.Count = (data & ResourceReader.GetInt(9)) >> 2;
                break;
            }

            case EXTENDED_CONTROL_CONFIGURATION:
            {
                byte data = message.Data[0];
                _groupDataReadBuffer.IsOn = (data & 0x01) == 1;
                _groupDataReadBuffer.IsReady = (data & 0x02) >> 1 == 1;
                _groupDataReadBuffer.IsBusy = (data & 0x04) >> 2 == 1;
                _groupDataReadBuffer.IsError = (data & 0x08) >> 3 == 1;
                // The extended byte completes the channel row. The buffer is then replaced so the
                // next channel starts from defaults instead of the previous channel's values.
                AddGroupDataRow(_groupDataReadBuffer);
                _groupDataReadBuffer = new ControlStatus();
                break;
            }
        }
    }

    /// <summary>
    /// Unpacks the mode based linking values (four per byte) and puts them to the feature data.
    /// </summary>
    /// <param name="message">Data (memory bank contents) of feedback.</param>
    private void ModeBasedLinkingReceiver(CommunicationMessage message)
    {
        List<int> values = new List<int>();

        foreach (byte data in message.Data)
        {
            // This unpacks in the same bit order as WriteModeBasedLinking. Four bytes read give
            // sixteen rows, one per mode.
            values.Add(data & 0x03);
            values.Add((data & 0x0C) >> 2);
            values.Add((data & 0x30) >> 4);
            values.Add((data & 0xC0) >> 6);
        }

        AddModeBasedLinkingRows(values);
    }

    /// <summary>
    /// Unpacks the two group based linking values and puts them to the feature data.
    /// </summary>
    /// <param name="message">Data (memory bank contents) of feedback.</param>
    private void GroupBasedLinkingReceiver(CommunicationMessage message)
    {
        List<int> values = new List<int>();
        byte data = message.Data[0];

        // Only the low four bits are used, as two links in bits 0-1 and 2-3. Any higher bits are
        // ignored.
        values.Add(data & 0x03);
        values.Add((data & 0x0C) >> 2);

        AddGroupBasedLinkingRows(values);
    }

    /// <summary>
    /// Sends the application mode settings command that selects the mode to read.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void SendModeSettingsCommand(int modeNumber, NetworkNode node)
    {
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 0 };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_SETTINGS_CMD,
            parameterBuffer,
            node,
            true);
    }

    /// <summary>
    /// Sends the application mode channel settings command that selects the channel and mode to read.
    /// </summary>
    /// <param name="channel">Channel number.</param>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void SendChannelSettingsCommand(int channel, int modeNumber, NetworkNode node)
    {
        // The channel comes before the mode here, matching the order used in WriteGroupData.
        byte[] parameterBuffer = { Convert.ToByte(channel), Convert.ToByte(modeNumber), 0 };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_CHANNEL_SETTINGS_CMD,
            parameterBuffer,
            node,
            true);
    }

    /// <summary>
    /// Sends the mode based linking command that selects the mode to read.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void SendModeBasedLinkingCommand(int modeNumber, NetworkNode node)
    {
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 0 };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_MODEBASED_LINKING_CMD,
            parameterBuffer,
            node,
            true);
    }

    /// <summary>
    /// Sends the group based linking command that selects the mode to read.
    /// </summary>
    /// <param name="modeNumber">Mode number.</param>
    /// <param name="node">Device network node.</param>
    private void SendGroupBasedLinkingCommand(int modeNumber, NetworkNode node)
    {
        byte[] parameterBuffer = { Convert.ToByte(modeNumber), 0 };

        WriteCommandEntry(
            CONTROLS_COMMAND_ENTRY_MB,
            APPLICATION_MODE_GROUPBASED_LINKING_CMD,
            parameterBuffer,
            node,
            true);
    }

    #endregion
}
