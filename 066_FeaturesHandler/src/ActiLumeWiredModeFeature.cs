using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Scripts.ActiLume;
using NetworkLayout;
using FeatureSet = Utility.FeatureSet;

/// <summary>
/// Script of a wired ActiLume mode. A command entry selects the mode (and the group) whose values
/// the settings banks then show: 0 after the mode selects it for reading, 1 stores what was
/// written, 2 resets it to the device defaults. The banks and commands are those of the wireless
/// mode; the linking tables follow in the next two banks.
/// </summary>
internal class ActiLumeWiredModeFeature : FeatureScript, IFeatActiLumeWiredMode
{
    internal const string ScriptId = nameof(ActiLumeWiredModeFeature);

    private const ushort MODE_SETTINGS_MB = 0x6440;
    private const ushort MODE_CHANNEL_SETTINGS_MB = 0x6441;
    private const ushort MODE_BASED_LINKING_MB = 0x6442;
    private const ushort GROUP_BASED_LINKING_MB = 0x6443;
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x643D;
    private const byte MODE_SETTINGS_CMD = 0x70;
    private const byte MODE_CHANNEL_SETTINGS_CMD = 0x71;
    private const byte MODE_BASED_LINKING_CMD = 0x72;
    private const byte GROUP_BASED_LINKING_CMD = 0x73;
    private const byte SELECT = 0x00;
    private const byte STORE = 0x01;
    private const byte RESET = 0x02;

    // The mode settings: one byte each, the setpoint two bytes high byte first, read last.
    private const byte HOLD_TIME = 0x04;
    private const byte SMART_TIME = 0x05;
    private const byte GRACE_TIME = 0x06;
    private const byte PROLONG_TIME = 0x07;
    private const byte GRACE_FADING = 0x08;
    private const byte POWER_UP = 0x09;
    private const byte BACKGROUND_LEVEL = 0x0A;
    private const byte DWELL_TIME = 0x0B;
    private const byte DAYLIGHT_CUTOFF = 0x0C;
    private const byte RETENTION_TIME = 0x0D;
    private const byte TASK_LEVEL = 0x0E;

    // The settings of the selected group, one byte each, the switch-on level read last.
    private const byte OCCUPANCY_MODE = 0x04;
    private const byte DAYLIGHT_OVERRIDE = 0x05;
    private const byte DAYLIGHT_SWITCHING = 0x06;
    private const byte DAYLIGHT_REGULATION = 0x07;
    private const byte DAYLIGHT_OFFSET = 0x08;
    private const byte SWITCH_ON_LEVEL = 0x09;

    private const byte LINKING_ADDR = 0x04;
    private const int NUMBER_OF_GROUP_BASED_LINKS = 2;
    private const int NUMBER_OF_MODE_BASED_LINKS = 16;

    private readonly bool _fullFunctionality;
    private ActiLumeWiredModeGeneralData _generalBuffer = new ActiLumeWiredModeGeneralData();
    private ActiLumeWiredModeGroupData _groupBuffer = new ActiLumeWiredModeGroupData();

    internal ActiLumeWiredModeFeature(ICommunicationManager commManager, bool fullFunctionality)
        : base(commManager, null)
    {
        _fullFunctionality = fullFunctionality;

        var general = new DataTable(FeatureSet.ActiLumeWiredMode.GeneralValues);
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.HoldTimer, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.ProlongTimer, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.SmartTimer, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.LightStatusOnPowerUp, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.BackgroundLevel, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.DwellTime, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.CalibratedSetpoint, typeof(int));
        general.Columns.Add(FeatureSet.ActiLumeWiredMode.DaylightRegulationCutoff, typeof(byte));
        if (_fullFunctionality)
        {
            general.Columns.Add(FeatureSet.ActiLumeMode.GraceTimer, typeof(int));
            general.Columns.Add(FeatureSet.ActiLumeMode.GraceFading, typeof(bool));
            general.Columns.Add(FeatureSet.ActiLumeMode.RetentionTime, typeof(int));
        }
        FeatureData.Add(FeatureSet.ActiLumeWiredMode.GeneralValues, general);

        var groups = new DataTable();
        groups.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupOccupancyMode, typeof(int));
        groups.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightOverride, typeof(bool));
        groups.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightSwitching, typeof(bool));
        groups.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightRegulation, typeof(bool));
        groups.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightOffset, typeof(int));
        groups.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupLocalOccupancySwitchOnLevel, typeof(int));
        FeatureData.Add(FeatureSet.ActiLumeWiredMode.GroupValues, groups);

        FeatureData.Add(FeatureSet.ActiLumeWiredMode.GroupBasedLinking, LinkingTable());
        FeatureData.Add(FeatureSet.ActiLumeWiredMode.ModeBasedLinking, LinkingTable());
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { MODE_SETTINGS_MB, MODE_CHANNEL_SETTINGS_MB, MODE_BASED_LINKING_MB, GROUP_BASED_LINKING_MB };
    }

    public void ReadGeneralParameters(int mode, NetworkNode node)
    {
        string table = FeatureSet.ActiLumeWiredMode.GeneralValues;
        FeatureData[table].Clear();
        _generalBuffer = new ActiLumeWiredModeGeneralData();
        var actions = new List<Action>
        {
            () => Command(MODE_SETTINGS_CMD, new[] { (byte)mode, SELECT }, node),
            () =>
            {
                foreach (var address in GeneralAddresses())
                    ReadMemoryBank(MODE_SETTINGS_MB, address, 1, GeneralReceived, node);
                ReadMemoryBank(MODE_SETTINGS_MB, TASK_LEVEL, 2, GeneralReceived, node);
            }
        };
        QueueActions(actions, table, ReadWriteStatus.Read, node);
    }

    public void ReadGroupParameters(int mode, int numberOfGroups, NetworkNode node)
    {
        string table = FeatureSet.ActiLumeWiredMode.GroupValues;
        FeatureData[table].Clear();
        _groupBuffer = new ActiLumeWiredModeGroupData();
        var actions = new List<Action>();
        for (var group = 1; group <= numberOfGroups; group++)
        {
            var thisGroup = group;
            actions.Add(() => Command(MODE_CHANNEL_SETTINGS_CMD, new[] { (byte)thisGroup, (byte)mode, SELECT }, node));
            actions.Add(() =>
            {
                for (var address = OCCUPANCY_MODE; address <= SWITCH_ON_LEVEL; address++)
                    ReadMemoryBank(MODE_CHANNEL_SETTINGS_MB, address, 1, GroupReceived, node);
            });
        }
        QueueActions(actions, table, ReadWriteStatus.Read, node);
    }

    public void ReadGroupBasedLinkingValues(int mode, NetworkNode node)
    {
        ReadLinking(FeatureSet.ActiLumeWiredMode.GroupBasedLinking, GROUP_BASED_LINKING_MB, GROUP_BASED_LINKING_CMD, NUMBER_OF_GROUP_BASED_LINKS, mode, node);
    }

    public void ReadModeBasedLinkingValues(int mode, NetworkNode node)
    {
        ReadLinking(FeatureSet.ActiLumeWiredMode.ModeBasedLinking, MODE_BASED_LINKING_MB, MODE_BASED_LINKING_CMD, NUMBER_OF_MODE_BASED_LINKS, mode, node);
    }

    public void WriteGeneralParameters(ActiLumeWiredModeGeneralData generalData, int mode, NetworkNode node)
    {
        if (generalData == null)
        {
            throw new ArgumentNullException(nameof(generalData));
        }

        var values = new Dictionary<byte, int>
        {
            { HOLD_TIME, generalData.Mode },
            { SMART_TIME, generalData.Timeout },
            { PROLONG_TIME, generalData.Speed },
            { POWER_UP, generalData.Priority },
            { BACKGROUND_LEVEL, generalData.Level },
            { DWELL_TIME, generalData.Interval },
            { DAYLIGHT_CUTOFF, generalData.Flags }
        };
        if (_fullFunctionality)
        {
            values.Add(GRACE_TIME, generalData.Limit);
            values.Add(GRACE_FADING, generalData.IsActive ? 1 : 0);
            values.Add(RETENTION_TIME, generalData.Retries);
        }

        string table = FeatureSet.ActiLumeWiredMode.GeneralValues;
        FeatureData[table].Clear();
        var actions = new List<Action>
        {
            () =>
            {
                UnlockMemoryBank(MODE_SETTINGS_MB, node);
                foreach (var value in values)
                    WriteMemoryBank(MODE_SETTINGS_MB, value.Key, new[] { (byte)value.Value }, node);
                var setpoint = Convert.ToUInt16(generalData.Threshold);
                WriteMemoryBank(MODE_SETTINGS_MB, TASK_LEVEL, new[] { (byte)(setpoint >> 8), (byte)setpoint }, node);
                Command(MODE_SETTINGS_CMD, new[] { (byte)mode, STORE }, node);
                LockMemoryBank(MODE_SETTINGS_MB, node);
            }
        };
        QueueActions(actions, table, ReadWriteStatus.Write, node);
    }

    public void WriteGroupParameters(List<ActiLumeWiredModeGroupData> groupData, int mode, int numberOfGroups, NetworkNode node)
    {
        if (groupData == null)
        {
            throw new ArgumentNullException(nameof(groupData));
        }

        string table = FeatureSet.ActiLumeWiredMode.GroupValues;
        FeatureData[table].Clear();
        var actions = new List<Action>();
        for (var group = 1; group <= numberOfGroups && group <= groupData.Count; group++)
        {
            var thisGroup = group;
            var data = groupData[group - 1];
            actions.Add(() =>
            {
                UnlockMemoryBank(MODE_CHANNEL_SETTINGS_MB, node);
                WriteMemoryBank(MODE_CHANNEL_SETTINGS_MB, OCCUPANCY_MODE, new[]
                {
                    (byte)data.Index, (byte)(data.IsLinked ? 1 : 0), (byte)(data.IsLocked ? 1 : 0),
                    (byte)(data.IsVisible ? 1 : 0), (byte)data.Capacity, (byte)data.Offset
                }, node);
                Command(MODE_CHANNEL_SETTINGS_CMD, new[] { (byte)thisGroup, (byte)mode, STORE }, node);
                LockMemoryBank(MODE_CHANNEL_SETTINGS_MB, node);
            });
        }
        QueueActions(actions, table, ReadWriteStatus.Write, node);
    }

    public void WriteGroupBasedLinkingValues(List<int> values, int mode, NetworkNode node)
    {
        WriteLinking(FeatureSet.ActiLumeWiredMode.GroupBasedLinking, GROUP_BASED_LINKING_MB, GROUP_BASED_LINKING_CMD, values, mode, node);
    }

    public void WriteModeBasedLinkingValues(List<int> values, int mode, NetworkNode node)
    {
        WriteLinking(FeatureSet.ActiLumeWiredMode.ModeBasedLinking, MODE_BASED_LINKING_MB, MODE_BASED_LINKING_CMD, values, mode, node);
    }

    public void ResetGeneralParameters(int mode, NetworkNode node)
    {
        Reset(FeatureSet.ActiLumeWiredMode.GeneralValues, MODE_SETTINGS_CMD, mode, node);
    }

    public void ResetGroupParameters(int mode, NetworkNode node)
    {
        Reset(FeatureSet.ActiLumeWiredMode.GroupValues, MODE_CHANNEL_SETTINGS_CMD, mode, node);
    }

    public void ResetGroupBasedLinkingValues(int mode, NetworkNode node)
    {
        Reset(FeatureSet.ActiLumeWiredMode.GroupBasedLinking, GROUP_BASED_LINKING_CMD, mode, node);
    }

    public void ResetModeBasedLinkingValues(int mode, NetworkNode node)
    {
        Reset(FeatureSet.ActiLumeWiredMode.ModeBasedLinking, MODE_BASED_LINKING_CMD, mode, node);
    }

    private static DataTable LinkingTable()
    {
        var table = new DataTable();
        table.Columns.Add(FeaturesHandler.Strings.Type, typeof(int));
        return table;
    }

    private IEnumerable<byte> GeneralAddresses()
    {
        var addresses = new List<byte> { HOLD_TIME, SMART_TIME, PROLONG_TIME, POWER_UP, BACKGROUND_LEVEL, DWELL_TIME, DAYLIGHT_CUTOFF };
        if (_fullFunctionality)
        {
            addresses.AddRange(new[] { GRACE_TIME, GRACE_FADING, RETENTION_TIME });
        }
        return addresses;
    }

    private void Command(byte command, byte[] parameters, NetworkNode node)
    {
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, command, parameters, node, true);
    }

    private void Reset(string table, byte command, int mode, NetworkNode node)
    {
        QueueAction(() => Command(command, new[] { (byte)mode, RESET }, node), table, ReadWriteStatus.Command, node);
    }

    private void ReadLinking(string table, ushort bank, byte command, int count, int mode, NetworkNode node)
    {
        FeatureData[table].Clear();
        var actions = new List<Action>
        {
            () => Command(command, new[] { (byte)mode, SELECT }, node),
            () => ReadMemoryBank(bank, LINKING_ADDR, (byte)count, message =>
            {
                foreach (var value in message.Data.Take(count))
                    FeatureData[table].Rows.Add((int)value);
            }, node)
        };
        QueueActions(actions, table, ReadWriteStatus.Read, node);
    }

    private void WriteLinking(string table, ushort bank, byte command, List<int> values, int mode, NetworkNode node)
    {
        if (values == null)
        {
            throw new ArgumentNullException(nameof(values));
        }

        FeatureData[table].Clear();
        var actions = new List<Action>
        {
            () =>
            {
                UnlockMemoryBank(bank, node);
                WriteMemoryBank(bank, LINKING_ADDR, values.Select(value => (byte)value).ToArray(), node);
                Command(command, new[] { (byte)mode, STORE }, node);
                LockMemoryBank(bank, node);
            }
        };
        QueueActions(actions, table, ReadWriteStatus.Write, node);
    }

    private void GeneralReceived(CommunicationMessage message)
    {
        var value = message.Data[0];
        switch (message.Addr)
        {
            case HOLD_TIME: _generalBuffer.Mode = value; break;
            case SMART_TIME: _generalBuffer.Timeout = value; break;
            case GRACE_TIME: _generalBuffer.Limit = value; break;
            case PROLONG_TIME: _generalBuffer.Speed = value; break;
            case GRACE_FADING: _generalBuffer.IsActive = value != 0; break;
            case POWER_UP: _generalBuffer.Priority = value; break;
            case BACKGROUND_LEVEL: _generalBuffer.Level = value; break;
            case DWELL_TIME: _generalBuffer.Interval = value; break;
            case DAYLIGHT_CUTOFF: _generalBuffer.Flags = value; break;
            case RETENTION_TIME: _generalBuffer.Retries = value; break;
            case TASK_LEVEL:
                _generalBuffer.Threshold = (value << 8) + message.Data[1];
                var b = _generalBuffer;
                var row = new List<object> { b.Mode, b.Speed, b.Timeout, b.Priority, b.Level, b.Interval, b.Threshold, b.Flags };
                if (_fullFunctionality)
                {
                    row.AddRange(new object[] { b.Limit, b.IsActive, b.Retries });
                }
                FeatureData[FeatureSet.ActiLumeWiredMode.GeneralValues].Rows.Add(row.ToArray());
                _generalBuffer = new ActiLumeWiredModeGeneralData();
                break;
        }
    }

    private void GroupReceived(CommunicationMessage message)
    {
        var value = message.Data[0];
        switch (message.Addr)
        {
            case OCCUPANCY_MODE: _groupBuffer.Index = value; break;
            case DAYLIGHT_OVERRIDE: _groupBuffer.IsLinked = value != 0; break;
            case DAYLIGHT_SWITCHING: _groupBuffer.IsLocked = value != 0; break;
            case DAYLIGHT_REGULATION: _groupBuffer.IsVisible = value != 0; break;
            case DAYLIGHT_OFFSET: _groupBuffer.Capacity = value; break;
            case SWITCH_ON_LEVEL:
                _groupBuffer.Offset = value;
                var g = _groupBuffer;
                FeatureData[FeatureSet.ActiLumeWiredMode.GroupValues].Rows.Add(g.Index, g.IsLinked, g.IsLocked, g.IsVisible, g.Capacity, g.Offset);
                _groupBuffer = new ActiLumeWiredModeGroupData();
                break;
        }
    }
}
