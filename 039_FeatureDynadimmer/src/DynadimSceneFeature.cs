/*
 * Reads and writes a node's dynamic dimming settings through its memory banks: the scene schedule,
 * the midnight line, the time-based flag, the minimum dim level and an LED override flag. Writes
 * are wrapped in unlock, write, lock steps. Reads pass callbacks to ReadMemoryBank or ReadCommand,
 * which parse the reply bytes and add rows to the feature tables. Dim levels are scaled by 0.65
 * when written and divided by 0.65 when read back. ResetScenes and HandleMessageWithScenes share
 * _numberOfScenesRead and _scenes, which collect the scene replies until every slot has answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureDynadimmer;
using FeatureGenerics;
using NetworkLayout;
using Utility;

internal class DynadimSceneFeature : DynadimFeatureScript
{
    /// <summary>
    /// Places of the scene lines (hour, minute, level) in the scenes bank, by scene number.
    /// </summary>
    private readonly byte[] _sceneAddr = { 3, 6, 9, 12, 15 };

    /// <summary>
    /// Registers two one-column tables, an int midnight line and a bool override flag; the parse
    /// callbacks below append rows to them.
    /// </summary>
    internal DynadimSceneFeature(ICommunicationManager commManager) : base(commManager)
    {
        var midnightLine = new System.Data.DataTable(FeatureSet.DynadimLed.MidnightLine);
        midnightLine.Columns.Add(FeatureSet.DynadimLed.MidnightLine, typeof(int));
        FeatureData.Add(FeatureSet.DynadimLed.MidnightLine, midnightLine);

        var overrideEnabled = new System.Data.DataTable(FeatureSet.DynadimLed.Override);
        overrideEnabled.Columns.Add(FeatureSet.DynadimLed.Override, typeof(bool));
        FeatureData.Add(FeatureSet.DynadimLed.Override, overrideEnabled);
    }

    public override List<ushort> UsedMemoryBanks() => new List<ushort> { FLPB8Memory.LpcScenes4BankNum, FLPB8Memory.LpcScenes4to5BankNum, FLPB8Memory.LpcSettingsBankNum };

    internal void QueueSceneRead(NetworkNode node)
    {
        // The table is cleared before queuing because processLedOverrideEnabledCore only appends,
        // so only this read's result remains.
        FeatureData[FeatureSet.DynadimLed.Override].Clear();
        QueueAction(() =>
        {
            readLedOverrideEnabledCore(node);
        }, FeatureSet.DynadimLed.Override, ReadWriteStatus.Read, node);
    }

    internal void QueueEnabledWrite(bool enabled, NetworkNode node)
    {
        FeatureData[FeatureSet.DynadimLed.Override].Clear();
        QueueAction(() =>
        {
            writeLedOverrideEnabledCore(enabled, node);
        }, FeatureSet.DynadimLed.Override, ReadWriteStatus.Write, node);
    }

    public override void ConfigureScenes(List<DynadimScriptScene> scenes, NetworkNode node, int maxNumberOfScenes)
    {
        var actions = new List<Action>();
        var writtenScenes = new List<DynadimScriptScene>();
        // Sorting by hour, then minute, puts the scenes into the slots in chronological order.
        var orderedScenes = scenes.OrderBy(x => x.Hour).ThenBy(x => x.Minute).ToList();

        var sceneNumber = 0;
        foreach (var scene in orderedScenes)
        {
            // Negative hours throw, hours above 24 are skipped without using a slot, and hours 0
            // to 24 are validated; hour 24 and minute 60 are accepted.
            if (scene.Hour < 0)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureGenericStrings.Script_HourOfDay, FeatureGenericStrings.Script_Range1to23Hrs));
            }
            if (scene.Hour <= 24)
            {
                if (scene.Minute < 0 || scene.Minute > 60)
                {
                    throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureGenericStrings.Script_MinuteOfHour, FeatureGenericStrings.Script_Range1to60Mins));
                }
                if (scene.DimLevel < 0 || scene.DimLevel > 100)
                {
                    throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureGenericStrings.Script_DimLevel, FeatureGenericStrings.Script_Range1to100Level));
                }
                var sceneToWrite = scene;
                // The level is scaled to the device range: 100 becomes 65, and 50 gives 32.5,
                // which Math.Round rounds to even as 32.
                sceneToWrite.DimLevel = (int)Math.Round(scene.DimLevel * .65);
                writtenScenes.Add(sceneToWrite);

                // The counter is copied so each closure keeps its own slot number instead of the
                // counter's final value.
                var localSceneNumber = sceneNumber;
                actions.Add(() =>
                {
                    ConfigureScene(sceneToWrite, localSceneNumber, node, maxNumberOfScenes);
                });
                ++sceneNumber;
            }
        }

        // With three accepted scenes and five slots, slots 3 and 4 repeat the last scene. If no
        // scene was accepted, Last throws InvalidOperationException.
        while (sceneNumber < maxNumberOfScenes)
        {
            // The padding uses the last validated and scaled scene, so its dim level is written
            // with the 0.65 factor.
            var lastScene = writtenScenes.Last();

            var localSceneNumber = sceneNumber;

            actions.Add(() =>
            {
                ConfigureScene(lastScene, localSceneNumber, node, maxNumberOfScenes);
            });
            ++sceneNumber;
        }

        // All scene writes go out as one queued write batch, run in slot order, so slot 0 unlocks
        // the bank and the last slot locks it.
        QueueActions(actions, FeatureSet.DynadimLed.Scenes, ReadWriteStatus.Write, node);
    }

    protected override void ResetMinDimLevel(NetworkNode node)
    {
        ReadCommand(ValueProvider.jz(94), (message) =>
        {
            HandleMessageAtNode(message, node);
        }, node);
    }

    protected override void ResetMidnightLine(NetworkNode node)
    {
        // Reads the same two bytes that InternalSetMidnightLine writes, and HandleMessage decodes
        // them.
        ReadMemoryBank(FLPB8Memory.LpcScenes4to5BankNum, (byte)ValueProvider.jz(25), 2, HandleMessage, node);
    }

    protected override void ResetTimeBased(NetworkNode node)
    {
        // Reads the single byte written by InternalSetTimeBased; ParseStartSceneEditMode treats
        // 0x01 as true.
        ReadMemoryBank(FLPB8Memory.LpcSettingsBankNum, (byte)ValueProvider.jz(47), 1, ParseStartSceneEditMode, node);
    }

    protected override void ResetScenes(NetworkNode node, int maxNumberOfScenes)
    {
        // The shared count and list are reset before the reads are issued, because every reply
        // advances them.
        _numberOfScenesRead = 0;
        _scenes = new List<DynadimScriptScene>();

        Action<CommunicationMessage> onSceneRead = (message) =>
        {
            HandleMessageWithScenes(message, maxNumberOfScenes);
        };

        // One three-byte read per slot; _sceneAddr holds five offsets, so maxNumberOfScenes must
        // not exceed 5.
        for (var sceneNumber = 0; sceneNumber < maxNumberOfScenes; sceneNumber++)
        {
            ReadMemoryBank(FLPB8Memory.LpcScenes4BankNum, _sceneAddr[sceneNumber], 3, onSceneRead, node);
        }
    }

    protected override void InternalSetMidnightLine(int midnightLine, NetworkNode node)
    {
        // Stored big-endian: 300 becomes 0x01 then 0x2C.
        var highByte = (byte)(midnightLine >> 8 & 0xFF);
        var lowByte = (byte)midnightLine;
        var data = new byte[2] { highByte, lowByte };

        UnlockMemoryBank(FLPB8Memory.LpcScenes4to5BankNum, node);
        WriteMemoryBank(FLPB8Memory.LpcScenes4to5BankNum, (byte)ValueProvider.jz(25), data, node);
        LockMemoryBank(FLPB8Memory.LpcScenes4to5BankNum, node);
    }

    protected override void InternalSetTimeBased(bool timeBased, NetworkNode node)
    {
        // True is stored as 0x01 and false as 0x00.
        var data = new[] { Convert.ToByte(timeBased ? 0x01 : 0x00) };

        UnlockMemoryBank(FLPB8Memory.LpcSettingsBankNum, node);
        WriteMemoryBank(FLPB8Memory.LpcSettingsBankNum, (byte)ValueProvider.jz(47), data, node);
        LockMemoryBank(FLPB8Memory.LpcSettingsBankNum, node);
    }

    public override void ConfigureScene(DynadimScriptScene scene, int sceneNumber, NetworkNode node, int maxNumberOfScenes)
    {
        // Each cast keeps only the low byte; values that passed ConfigureScenes fit, since the
        // largest is a scaled level of 65.
        var sceneData = new byte[3]
        {
            (byte)scene.Hour,
            (byte)scene.Minute,
            (byte)scene.DimLevel,
        };

        // Only slot 0 unlocks and only slot maxNumberOfScenes - 1 locks, so a direct call for a
        // middle slot writes without unlocking or locking the bank.
        if (sceneNumber == 0)
        {
            UnlockMemoryBank(FLPB8Memory.LpcScenes4BankNum, node);
        }

        WriteMemoryBank(FLPB8Memory.LpcScenes4BankNum, _sceneAddr[sceneNumber], sceneData, node);

        if (sceneNumber == maxNumberOfScenes - 1)
        {
            LockMemoryBank(FLPB8Memory.LpcScenes4BankNum, node);
        }
    }

    protected override void HandleMessageAtNode(CommunicationMessage message, NetworkNode node)
    {
        AddMinDimLevelRow(message.Data[0]);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        // The bytes are swapped into little-endian order for BitConverter, matching the big-endian
        // layout used by InternalSetMidnightLine.
        var modeStatusByte = new byte[2];
        modeStatusByte[1] = message.Data[0];
        modeStatusByte[0] = message.Data[1];
        // Bytes 0x01, 0x2C give 300; because ToInt16 is signed, stored values above 32767 come
        // back negative.
        AddMidnightLineRow(BitConverter.ToInt16(modeStatusByte, 0));
    }

    protected override void ParseStartSceneEditMode(CommunicationMessage message)
    {
        AddTimeBasedRow(message.Data[0] == 0x01);
    }

    protected override void HandleMessageWithScenes(CommunicationMessage message, int maxNumberOfScenes)
    {
        // The write scaling is undone: 65 gives 100, but a stored 32 gives 49.2, so a written 50
        // reads back as 49.
        var dimLevel = Convert.ToInt32(Math.Round(message.Data[2] / .65));
        var hours = Convert.ToInt32(message.Data[0]);
        var minutes = Convert.ToInt32(message.Data[1]);

        // The first reply is always kept. Later replies are kept only when they differ from the
        // previous scene by Equals, which collapses the padding repeats.
        if (_numberOfScenesRead == 0)
        {
            _scenes.Add(new DynadimScriptScene(0, dimLevel, hours, minutes));
        }
        else
        {
            var scene = new DynadimScriptScene(0, dimLevel, hours, minutes);
            if (!_scenes[_scenes.Count - 1].Equals(scene))
            {
                _scenes.Add(scene);
            }
        }

        _numberOfScenesRead++;

        // AddScenes runs once, after the last expected reply; if fewer replies arrive, no scenes
        // are reported.
        if (_numberOfScenesRead == maxNumberOfScenes)
        {
            AddScenes(_scenes, true);
        }
    }

    private void readLedOverrideEnabledCore(NetworkNode node)
    {
        ReadMemoryBank(FLPB8Memory.LpcSettingsBankNum, FLPB8Memory.LpcSettingsRegEnableDynaLed, 1, processLedOverrideEnabler, node);
    }

    private void writeLedOverrideEnabledCore(bool enabled, NetworkNode node)
    {
        UnlockMemoryBank(FLPB8Memory.LpcSettingsBankNum, node);
        // The encoding is inverted: enabled is stored as 0x00 and disabled as 0x01, matching
        // processLedOverrideEnabler.
        WriteMemoryBank(FLPB8Memory.LpcSettingsBankNum, FLPB8Memory.LpcSettingsRegEnableDynaLed, new[] { Convert.ToByte(enabled ? 0x00 : 0x01) }, node);
        LockMemoryBank(FLPB8Memory.LpcSettingsBankNum, node);
    }

    private void processLedOverrideEnabler(CommunicationMessage message)
    {
        processLedOverrideEnabledCore(message.Data[0] == 0x00);
    }

    private void processLedOverrideEnabledCore(bool enabled)
    {
        var dr = FeatureData[FeatureSet.DynadimLed.Override].Rows;
        // Appends a row to the Override table cleared when the read or write was queued.
        dr.Add(enabled);
    }
}
