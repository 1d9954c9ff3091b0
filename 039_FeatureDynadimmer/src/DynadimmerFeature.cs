/*
 * Reads and writes a dimmer's schedule and mode settings in a memory bank on a network node. Each
 * operation is queued through the base class and its results are recorded as rows in FeatureData.
 * The time-based and override flags share one status byte at TimerReference+2, so changing either
 * flag queues a read of that byte into two buffer fields, then a write that combines the new flag
 * with the buffered other one. Scenes are read in two stages: a count byte first, whose handler
 * queues a read of that many scene lines. Most writes are wrapped in an unlock and a lock of the
 * bank.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureDynadimmer;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

internal class DynadimmerFeature : OverrideFeature
{
    #region Constants

    /// <summary>
    /// WriteScenes pads the list to this many entries so every slot is rewritten; for example, 3
    /// scenes get 8 empty-marker scenes added.
    /// </summary>
    private const int MemoryBankSceneCount = 11;

    /// <summary>
    /// The time-based and override bits as last read, written back with the other one changed.
    /// </summary>
    private bool _timeBasedBuffer;
    private bool _overrideModeBuffer;

    #endregion

    #region Constructor

    internal DynadimmerFeature(ICommunicationManager commManager) : base(commManager)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Set by ApplySceneCount and zeroed by ResetScenes; ReadSceneCountBank sizes its read from it,
    /// so the count read must run first.
    /// </summary>
    protected int SceneCount { get; set; }

    #endregion

    #region Methods

    public override void ConfigureScenes(List<DynadimScriptScene> scenes, NetworkNode node, int maxNumberOfScenes)
    {
        // WriteScenes runs only when the queue reaches it, and it pads the caller's list in place.
        QueueAction(new Action(()=>WriteScenes(scenes, node, maxNumberOfScenes)), FeatureSet.Dynadim.Scenes,
            ReadWriteStatus.File, node);
    }

    public override void QueueTimeBased(bool timeBased, NetworkNode node)
    {
        FeatureData[FeatureSet.Dynadim.TimeBased].Clear();
        // The write lambda reads _overrideModeBuffer when it runs, not when it is queued, so it
        // sees the value the preceding read just stored.
        var actions = new List<Action>
        {
            new Action(() => ReadTimeBasedScenesGlobalStatus(node)),
            new Action(()=> WriteGlobalStatus(node, timeBased, _overrideModeBuffer)),
        };
        QueueActions(actions, FeatureSet.Dynadim.TimeBased, ReadWriteStatus.File, node); 
    }

    internal override void WriteOverride(bool overrideEnabled, NetworkNode node)
    {
        FeatureData[FeatureSet.Dynadim.Override].Clear();
        // Same sequence as QueueTimeBased, but the buffered time-based bit is kept and the
        // override bit is replaced.
        var actions = new List<Action>
        {
            new Action(()=> ReadTimeBasedScenesGlobalStatus(node)),
            new Action(()=> WriteGlobalStatus(node, _timeBasedBuffer, overrideEnabled))
        };
       

        QueueActions(actions, FeatureSet.Dynadim.Override, ReadWriteStatus.File, node);
    }

            #region  Read Write MemoryBank
    public override void ConfigureScene(DynadimScriptScene scene, int sceneNumber, NetworkNode node, int maxNumberOfScenes)
    {
        // Scene n starts n SceneLine lengths past Scene1, and the address is cast to a single
        // byte.
        var order = (byte)(DynadimmerMemoryBankAddress.Scene1 + sceneNumber * DynadimmerMemoryBankAddress.SceneLine);
        // Only the first five bytes are filled; the rest of the line is written as zero.
        var data = new byte[DynadimmerMemoryBankAddress.SceneLine];
        data[0] = (byte)(scene.Hour & 0xff);
        data[1] = (byte)(scene.Minute & 0xff);
        data[2] = (byte)(scene.DimLevel & 0xff);
        data[3] = (byte)(scene.Fade & 0xff);
        // Fade is stored low byte first; fade 300 (0x12C) becomes 0x2C, then 0x01.
        data[4] = (byte)((scene.Fade >> 8) & 0xff);
        WriteMemoryBank(DynadimmerMemoryBankAddress.Scenes, order, data, node);
    }

    protected override void WriteEnabledCommand(bool enabled, NetworkNode node)
    {
        UnlockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
        // The enabled flag is one byte at TimerReference, written 1 or 0.
        WriteMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference, new byte[] { Conversion.ToByte(enabled) }, node);
        LockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
    }
    
    protected override void ReadEnabledState(NetworkNode node)
    {
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference, 1, HandleEnabledMessage, node);
    }

    protected override void ResetMinDimLevel(NetworkNode node)
    {
        // Reads one byte at offset 3 of the MinimumDimLevel bank and passes the reply on together
        // with its node.
        ReadMemoryBank(DynadimmerMemoryBankAddress.MinimumDimLevel, 3, 1, message =>
        {
            HandleMessageAtNode(message, node);
        }, node);
    }
    
    protected override void ResetScenes(NetworkNode node, int maxNumberOfScenes)
    {
        // HandleMessageWithScenes appends to _scenes, so both the list and the count are reset
        // before the new read.
        _scenes = new List<DynadimScriptScene>();
        SceneCount = 0;
        ReadSceneDataBank(node, maxNumberOfScenes);
    }

    protected override void InternalSetMidnightLine(int midnightLine, NetworkNode node)
    {
        UnlockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
        // Stored as a 16-bit value, low byte first; 1440 (0x5A0) becomes 0xA0, 0x05. The cast to
        // short drops bits outside that range.
        WriteMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference + 8, ToByte((short)midnightLine), node);
        LockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
    }

    private static byte[] ToByte(short value)
    {
        var returnValue = new byte[2];
        // Low byte first, then high byte; -1 gives 0xFF, 0xFF.
        returnValue[0] = (byte)value;
        returnValue[1] = (byte)(value >> 8);
        return returnValue;
    }
    
    protected override void ResetTimeBased(NetworkNode node)
    {
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference + 2, 1, ParseStartSceneEditMode, node);
    }

    protected override void ParseStartSceneEditMode(CommunicationMessage message)
    {
        // Only bit 0 of the status byte is used; 3 gives true and 2 gives false.
        AddTimeBasedRow(Convert.ToBoolean(message.Data[0] & 1));
    }

    protected override void ReadOverrideMemory(NetworkNode node)
    {
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference + 2, 1, OnReadCompleted, node);
    }

    protected override void OnReadCompleted(CommunicationMessage message)
    {
        // Override counts as enabled when bit 1 is clear; 1 gives true and 2 gives false.
        AddOverrideRow((message.Data[0] & 2) == 0);
    }

    protected override void HandleEnabledMessage(CommunicationMessage message)
    {
        // Any nonzero byte counts as enabled.
        AddEnabledRow(Convert.ToBoolean(message.Data[0]));
    }

    protected override void ResetMidnightLine(NetworkNode node)
    {
        // Read back low byte first, as InternalSetMidnightLine stores it.
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference + 8, 2,
            message => AddMidnightLineRow(BitConverter.ToInt16(message.Data, 0)), node);
    }
    
    protected override void ReadSceneDataBank(NetworkNode node, int maxNumberOfScenes)
    {
        // ApplySceneCount continues the sequence by queuing the read of the scene lines.
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.ScenesCount, 1, 
            value => { ApplySceneCount(value, maxNumberOfScenes); }, node);
    }

    private void ReadTimeBasedScenesGlobalStatus(NetworkNode node)
    {
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference + 2, 1, ProcessTimeBasedScenesGlobalStatus, node);
    }

    private void ProcessTimeBasedScenesGlobalStatus(CommunicationMessage message)
    {
        // Replies for other addresses are ignored, and the buffers keep their earlier values
        // (false at first).
        if (message.Addr != DynadimmerMemoryBankAddress.TimerReference+2) return;
        _timeBasedBuffer = (message.Data[0] & 1) == 1;
        _overrideModeBuffer = (message.Data[0] & 2) == 0;
    }

    private void WriteGlobalStatus(NetworkNode node, bool timeReference = false, bool overrideEnabled = false)
    {
        // Bit 0 is the time-based flag and bit 1 is set when override is disabled; time-based on
        // with override off gives 1 + 2 = 3. All other bits are written as zero.
        var status = (timeReference ? 1 : 0) + (overrideEnabled ? 0 : 2);
        UnlockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
        WriteMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.TimerReference + 2, new byte[] { (byte)status }, node);
        LockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
    }

    private void WriteScenesCount(int scenesCount, NetworkNode node)
    {
        // Does not unlock the bank itself; WriteScenes unlocks it before calling this.
        WriteMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.ScenesCount, new byte[] { (byte)scenesCount }, node);
    }

    private void WriteScenes(List<DynadimScriptScene> scenes, NetworkNode node, int maxNumberOfScenes)
    {
        foreach (var scene in scenes)
        {
            // Every scene is validated before the bank is unlocked or anything is written.
            ValidateScene(scene);
        }
        UnlockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
        var scenesCount = scenes.Count;
        // Written before padding, so the count covers only the caller's scenes.
        WriteScenesCount(scenesCount, node);
        for (; scenesCount < MemoryBankSceneCount; scenesCount++)
        {
            // Hour and minute are set to EmptyScene, which HandleMessageWithScenes skips on
            // read-back.
            scenes.Add(new DynadimScriptScene(0, 0, DynadimmerMemoryBankAddress.EmptyScene, DynadimmerMemoryBankAddress.EmptyScene));
        }
        FeatureData[FeatureSet.Dynadim.Scenes].Rows.Clear();
        // Slot i follows time order, not input order; OrderBy is stable, so equal times keep their
        // input order.
        var sortedScenes = scenes.OrderBy(scene => scene.Hour).ThenBy(scene => scene.Minute).ToList();
        for (var i = 0; i < sortedScenes.Count; i++)
        {
            ConfigureScene(sortedScenes[i], i, node, maxNumberOfScenes);
        }
        LockMemoryBank(DynadimmerMemoryBankAddress.Scenes, node);
    }

    protected void ApplySceneCount(CommunicationMessage message, int maxNumberOfScenes)
    {
        SceneCount = message.Data[0];
        AddNumberOfScenesRow(SceneCount);
        var actions = new List<Action>
        {
            new Action(() => ReadSceneCountBank(message.Node, maxNumberOfScenes))
        };
        // Goes into the current Scenes sub-queue so the scene lines are read right after the
        // count, within the same operation.
        QueueActionsToExistingSubQueue(actions, FeatureSet.Dynadim.Scenes, ReadWriteStatus.Device, message.Node);
    }

    protected override void ReadSceneCountBank(NetworkNode node, int maxNumberOfScenes)
    {
        // The length is SceneLine × SceneCount as one byte; a count of 0 asks for zero bytes.
        ReadMemoryBank(DynadimmerMemoryBankAddress.Scenes, DynadimmerMemoryBankAddress.Scene1, (byte)(DynadimmerMemoryBankAddress.SceneLine * SceneCount), value =>
        {
            HandleMessageWithScenes(value, maxNumberOfScenes);
        }, node);

    }
    protected override void HandleMessageWithScenes(CommunicationMessage message, int maxNumberOfScenes)
    {
        // If the count is above the maximum, nothing is parsed, and AddScenes gets doRead false
        // with _scenes as it stands.
        var doRead = SceneCount <= maxNumberOfScenes;
        if (doRead)
        {
            for (var i = 0; i < SceneCount; i++)
            {
                var hour = 0;
                var minute = 0;
                var dimLevel = 0;
                var fade = 0;
                // The id is the slot index, so skipped empty slots leave gaps in the ids.
                var sceneId = i;
                for (var j = 0; j < 5; j++)
                {
                    switch (j)
                    {
                        // Each scene occupies 11 bytes starting at i * 11. The layout is hour,
                        // minute, dim level, fade low byte, fade high byte.
                        case 0:hour = message.Data[j + i * DynadimmerMemoryBankAddress.SceneLine]; break;
                        case 1:minute = message.Data[j + i * DynadimmerMemoryBankAddress.SceneLine]; break;
                        case 2:dimLevel = message.Data[j + i * DynadimmerMemoryBankAddress.SceneLine]; break;
                        case 3: fade = message.Data[j + i * DynadimmerMemoryBankAddress.SceneLine]; break;
                        // Adds the high byte shifted left by 8 to the low byte from case 3; 0x2C
                        // and 0x01 give 300.
                        case 4:fade = (message.Data[j + i * DynadimmerMemoryBankAddress.SceneLine] << 8) + message.Data[j - 1 + i * DynadimmerMemoryBankAddress.SceneLine]; break;
                    }
                }
                // A slot is skipped if either its hour or its minute holds the empty marker.
                if (minute == DynadimmerMemoryBankAddress.EmptyScene || hour == DynadimmerMemoryBankAddress.EmptyScene) continue;
                _scenes.Add(new DynadimScriptScene(fade,dimLevel, hour, minute, sceneId));
            }
        }
        AddScenes(_scenes, doRead);
    }
    #endregion
    #endregion
}
