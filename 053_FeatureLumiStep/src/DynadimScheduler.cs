using CommLayer;
using CommLayerInterface;
using FeatureDynadimmer;
using FeatureGenerics;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

/// <summary>
/// Reads and writes the dimming scene schedule of the LumiStep feature
/// </summary>
class DynadimScheduler : LumiStepScriptBase
{
    #region Constructors

    /// <summary>
    /// Normal contructor
    /// </summary>
    /// <param name="commManager"></param>
    internal DynadimScheduler(ICommunicationManager commManager) : base(commManager)
    {
        Scenes = new List<DynadimScriptScene>();
    }

    #endregion Constructors

    #region Variables

    /// <summary>
    /// List of Scenes
    /// </summary>
    protected List<DynadimScriptScene> Scenes
    {
        get;
        set;
    }

    /// <summary>
    /// Number of scene records expected from the device
    /// </summary>
    protected int ExpectedCount
    {
        get;
        set;
    }

    /// <summary>
    /// Running count of scene records read
    /// </summary>
    protected int ReadIndex
    {
        get;
        set;
    }

    /// <summary>
    /// Tells if all status replies have been ok.
    /// </summary>
    protected bool StatusOk
    {
        get;
        set;
    }
    #endregion Variables

    #region Methods

    /// <summary>
    /// Gets list of memory banks used by lumistep.
    /// </summary>
    /// <returns>list of memory banks</returns>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)DataTables.GetIntEntry(8) };
    }

    /// <summary>
    /// Sends a request for the enabled fields.
    /// </summary>
    /// <param name="node"></param>
    protected override void ApplyNodeOn(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(9), (byte)DataTables.GetIntEntry(10), (byte)DataTables.GetIntEntry(0), new Action<CommunicationMessage>(EnabledFieldsRead), node);
    }

    /// <summary>
    /// Resets the read state and starts reading the scenes from the selected device.
    /// </summary>
    /// <param name="node"></param>
    protected override void ApplyNodeOff(NetworkNode node)
    {
        // ReadIndex, ExpectedCount and StatusOk must be reset before the count request goes out,
        // because the reply handlers only add to them or AND into them.
        ReadIndex = DataTables.GetIntEntry(1);
        ExpectedCount = DataTables.GetIntEntry(1);
        StatusOk = DataTables.GetIntEntry(0) != 0;
        // Scenes are cleared so records from an earlier read are not mixed into the new rows.
        Scenes.Clear(); // Erase existing values

        ReadNumberOfScenes(node);
    }

    /// <summary>
    /// Writes data to device
    /// </summary>
    /// <param name="dimPeriod"></param>
    /// <param name="dimLevel"></param>
    /// <param name="node"></param>
    protected override void ApplyDimSchedule(int dimPeriod, int dimLevel, NetworkNode node)
    {
        var scenes = CreateScenes(dimPeriod, dimLevel);
        var operations = new List<Action>();

        // Ensure that all the scenes are okay before we write them out
        foreach (var scene in scenes)
        {
            if (scene.Fade != 0)
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.es(18802), StringLookup.es(18793)));

            if (scene.DimLevel > DataTables.GetIntEntry(5) || scene.DimLevel < DataTables.GetIntEntry(1))
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.es(18787), StringLookup.es(18783)));

            // Hour passes when it equals one table value, zero, or a second table value; any other
            // hour is rejected.
            if (scene.Hour != DataTables.GetIntEntry(11))
                if (scene.Hour != 0 && scene.Hour != DataTables.GetIntEntry(4))
                    throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.es(18769), StringLookup.es(18764)));
            if (scene.Minute != 0)
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringLookup.es(18748), StringLookup.es(18793)));
        }

        // The ambient light, time-based and midnight line settings are queued ahead of the scenes,
        // so they reach the device before any scene is written.
        operations.Add(() => WriteAmbientLightEnable(DataTables.GetIntEntry(1) != 0, node));
        operations.Add(() => WriteTimeBased(DataTables.GetIntEntry(1) != 0, node));
        operations.Add(() => WriteMidnightLine(DataTables.GetIntEntry(1), node));

        // Scenes are written in time order, hour first and then minute, and their position in this
        // sorted list becomes the scene number sent to the device.
        scenes = scenes.OrderBy(x => x.Hour).ThenBy(x => x.Minute).ToList();

        for (var i = DataTables.GetIntEntry(1); i < scenes.Count; i += DataTables.GetIntEntry(0))
        {
            // The index is copied into a local so that each queued lambda keeps its own scene
            // number instead of sharing the loop variable.
            var sceneNumber = i;
            operations.Add(() => WriteScenes(scenes[sceneNumber], sceneNumber, node));
        }

        QueueActions(operations, FeatureSet.LumiStep.Scenes, (ReadWriteStatus)DataTables.GetIntEntry(3), node);
    }

    /// <summary>
    /// Writes enabled
    /// </summary>
    /// <param name="enabled"></param>
    /// <param name="node"></param>
    protected override void ApplyNodeEnabledState(bool enabled, NetworkNode node)
    {
        // The enable byte is one of two table values chosen by the enabled flag; it goes in one
        // slot of the command buffer, and a fixed value goes in the other.
        var enableByte = (byte)(enabled ? DataTables.GetIntEntry(0) : DataTables.GetIntEntry(1));
        var commandBuffer = new byte[DataTables.GetIntEntry(2)];
        commandBuffer[DataTables.GetIntEntry(1)] = enableByte;
        commandBuffer[DataTables.GetIntEntry(0)] = (byte)DataTables.GetIntEntry(12);

        WriteCommandEntry((ushort)DataTables.GetIntEntry(13), (byte)DataTables.GetIntEntry(0), commandBuffer, node, DataTables.GetIntEntry(0) != 0);
    }

    /// <summary>
    /// Message received for reading the scene status from a device
    /// </summary>
    /// <param name="message"></param>
    protected void CheckStatusFlag(CommunicationMessage message)
    {
        // Two reply bytes combine into one 16-bit status, high byte first; a single mismatching
        // reply clears StatusOk for the rest of the read, because the flag is only ever AND-ed.
        StatusOk &= (message.Data[DataTables.GetIntEntry(1)] << DataTables.GetIntEntry(14) | message.Data[DataTables.GetIntEntry(0)]) == DataTables.GetIntEntry(1);
    }

    /// <summary>
    /// Message received for reading the time-based state from the device
    /// </summary>
    /// <param name="message"></param>
    protected void TimeBasedWriteFinished(CommunicationMessage message)
    {
        var enabled = Convert.ToBoolean(message.Data[DataTables.GetIntEntry(1)]);

        StatusOk &= (enabled ? 1 : 0) == DataTables.GetIntEntry(1);
    }

    /// <summary>
    /// Message received for reading the ambient light state from the device
    /// </summary>
    /// <param name="message"></param>
    protected void ApplyConvertedStatus(CommunicationMessage message)
    {
        var enabled = (Convert.ToBoolean(message.Data[DataTables.GetIntEntry(1)]) ? 1 : 0) == DataTables.GetIntEntry(1);

        StatusOk &= (enabled ? 1 : 0) == DataTables.GetIntEntry(1);
    }

    /// <summary>
    /// Internal function to write a scene to the device.
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="sceneNumber"></param>
    /// <param name="node"></param>
    private void WriteScenes(DynadimScriptScene scene, int sceneNumber, NetworkNode node)
    {
        var buffer = new byte[DataTables.GetIntEntry(15)];

        buffer[DataTables.GetIntEntry(1)] = (byte)(scene.Fade >> DataTables.GetIntEntry(14) & DataTables.GetIntEntry(16));
        buffer[DataTables.GetIntEntry(0)] = (byte)(scene.Fade & DataTables.GetIntEntry(16));
        // DimLevel is scaled by a table factor, then split into two bytes, high byte first. The
        // range check in UpdateScript bounds DimLevel so that the scaled value fits in these two
        // bytes.
        buffer[DataTables.GetIntEntry(2)] = (byte)(scene.DimLevel * DataTables.GetIntEntry(5) >> DataTables.GetIntEntry(14) & DataTables.GetIntEntry(16));
        buffer[DataTables.GetIntEntry(7)] = (byte)(scene.DimLevel * DataTables.GetIntEntry(5) & DataTables.GetIntEntry(16));
        buffer[DataTables.GetIntEntry(3)] = (byte)(scene.Minute & DataTables.GetIntEntry(16));
        buffer[DataTables.GetIntEntry(17)] = (byte)(scene.Hour & DataTables.GetIntEntry(16));
        buffer[DataTables.GetIntEntry(4)] = (byte)(sceneNumber & DataTables.GetIntEntry(16));

        WriteCommandEntry((ushort)DataTables.GetIntEntry(13), (byte)DataTables.GetIntEntry(18), buffer, node, DataTables.GetIntEntry(0) != 0);
    }

    /// <summary>
    /// Internal function to write the midnightLine to the device.
    /// </summary>
    /// <param name="midnightLine"></param>
    /// <param name="node"></param>
    private void WriteMidnightLine(int midnightLine, NetworkNode node)
    {
        // The midnight line is sent as two bytes, high byte first; the low byte is taken by a
        // plain cast, which drops every higher bit.
        byte msbMidnightLine = (byte)(midnightLine >> DataTables.GetIntEntry(14) & DataTables.GetIntEntry(16));
        byte lsbMidnightLine = (byte)midnightLine;

        var commandBuffer = new byte[DataTables.GetIntEntry(2)];
        commandBuffer[DataTables.GetIntEntry(1)] = msbMidnightLine;
        commandBuffer[DataTables.GetIntEntry(0)] = lsbMidnightLine;

        WriteCommandEntry((ushort)DataTables.GetIntEntry(13), (byte)DataTables.GetIntEntry(19), commandBuffer, node, DataTables.GetIntEntry(0) != 0);
    }

    /// <summary>
    /// Internal function to write the time-based status to the device.
    /// </summary>
    /// <param name="timeBased"></param>
    /// <param name="node"></param>
    private void WriteTimeBased(bool timeBased, NetworkNode node)
    {
        byte[] buffer;

        // Both branches allocate a buffer of the same length; only the time-based branch sets its
        // first byte, so the off state is sent as zeros.
        if (timeBased)
        {
            buffer = new byte[DataTables.GetIntEntry(0)];
            buffer[DataTables.GetIntEntry(1)] = (byte)DataTables.GetIntEntry(0);
        }
        else
            buffer = new byte[DataTables.GetIntEntry(0)];

        WriteCommandEntry((ushort)DataTables.GetIntEntry(13), (byte)DataTables.GetIntEntry(20), buffer, node, DataTables.GetIntEntry(0) != 0);
    }

    /// <summary>
    /// Internal function to write whether or not the Ambient Light affects the backlight of the device.
    /// </summary>
    /// <param name="overrideEnabled"></param>
    /// <param name="node"></param>
    private void WriteAmbientLightEnable(bool overrideEnabled, NetworkNode node)
    {
        var buffer = new byte[DataTables.GetIntEntry(0)];

        buffer[DataTables.GetIntEntry(1)] = (byte)(overrideEnabled ? DataTables.GetIntEntry(1) : DataTables.GetIntEntry(0));

        WriteCommandEntry((ushort)DataTables.GetIntEntry(13), (byte)DataTables.GetIntEntry(21), buffer, node, DataTables.GetIntEntry(0) != 0);
    }

    /// <summary>
    /// Sends a request for the current state of Light-Ambient
    /// </summary>
    /// <param name="node"></param>
    private void ReadAmbientLightEnabled(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(8), (byte)DataTables.GetIntEntry(22), (byte)DataTables.GetIntEntry(0), new Action<CommunicationMessage>(ApplyConvertedStatus), node);
    }

    /// <summary>
    /// Sends a request for the current state of Time-Based
    /// </summary>
    /// <param name="node"></param>
    private void ReadTimeBased(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(8), (byte)DataTables.GetIntEntry(23), (byte)DataTables.GetIntEntry(0), new Action<CommunicationMessage>(TimeBasedWriteFinished), node);
    }

    /// <summary>
    /// Sends a request for the scene status
    /// </summary>
    /// <param name="node"></param>
    private void ReadSceneStatus(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(8), (byte)DataTables.GetIntEntry(3), (byte)DataTables.GetIntEntry(2), new Action<CommunicationMessage>(CheckStatusFlag), node);
    }

    /// <summary>
    /// Method to determine the enabled state from the enabled fields
    /// </summary>
    /// <param name="message"></param>
    private void EnabledFieldsRead(CommunicationMessage message)
    {
        // The enabled state comes from masking the first reply byte with a table value and testing
        // whether any masked bit is set.
        AddEnabledRow((message.Data[DataTables.GetIntEntry(1)] & DataTables.GetIntEntry(24)) > DataTables.GetIntEntry(1));
    }

    /// <summary>
    /// Message received for reading the number of scenes
    /// </summary>
    /// <param name="message"></param>
    /// <param name="node"></param>
    private void Scene_LengthReadFinished(CommunicationMessage message, NetworkNode node)
    {
        ExpectedCount = message.Data[DataTables.GetIntEntry(1)];

        // The rest of the read chain is queued only when the count byte equals one fixed value;
        // any other count leaves ExpectedCount set but starts no further reads, so no rows are
        // built.
        if (message.Data[DataTables.GetIntEntry(1)] != DataTables.GetIntEntry(2))
            return;

        var operations = new List<Action>();

        // Ambient light, time-based state and scene status are queued before the scene records, so
        // every status reply has been folded into StatusOk before the last record triggers
        // BuildSceneRows.
        operations.Add(() => ReadAmbientLightEnabled(node));
        operations.Add(() => ReadTimeBased(node));
        operations.Add(() => ReadSceneStatus(node));

        // One record request is queued per expected scene; each request reads the next record, so
        // the number and order of replies drive ReadIndex in SceneReadFinished.
        for (var i = DataTables.GetIntEntry(1); i < ExpectedCount; i += DataTables.GetIntEntry(0))
            operations.Add(() => ReadSceneRecord(node));

        QueueActionsToExistingSubQueue(operations, FeatureSet.LumiStep.Scenes, (ReadWriteStatus)DataTables.GetIntEntry(2), node);
    }

    /// <summary>
    /// Message received for reading a scene record
    /// </summary>
    /// <param name="message"></param>
    private void SceneReadFinished(CommunicationMessage message)
    {
        ReadIndex += DataTables.GetIntEntry(0);

        int dimLevel = message.Data[DataTables.GetIntEntry(1)];
        int fadeIn = message.Data[DataTables.GetIntEntry(0)];
        int sceneNumber = message.Data[DataTables.GetIntEntry(2)];
        // Minutes come from a 16-bit value built from two bytes, high byte first, then divided by
        // the same table entry that scales DimLevel before writing, so the raw value is stored in
        // a finer unit than whole minutes.
        var minutes = ((message.Data[DataTables.GetIntEntry(7)] << DataTables.GetIntEntry(14)) + message.Data[DataTables.GetIntEntry(3)]) / DataTables.GetIntEntry(5);
        // Hours are rebuilt from two bytes, high byte first; the writer stores Hour in a single
        // byte, so only the low byte carries data written by this class.
        var hours = (message.Data[DataTables.GetIntEntry(17)] << DataTables.GetIntEntry(14)) + message.Data[DataTables.GetIntEntry(4)];

        // A record is kept only when neither the fade nor the scene number equals the same marker
        // value, so marked entries never reach the scene rows.
        if (fadeIn != DataTables.GetIntEntry(25) && sceneNumber != DataTables.GetIntEntry(25))
            Scenes.Add(new DynadimScriptScene(fadeIn, dimLevel, hours, minutes, sceneNumber));

        // Once all records are read the scene rows can be built
        if (ReadIndex == ExpectedCount)
            BuildSceneRows(Scenes, StatusOk);
    }

    /// <summary>
    /// Sends a request for a scene record.
    /// </summary>
    /// <param name="node"></param>
    private void ReadSceneRecord(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(8), (byte)DataTables.GetIntEntry(14), (byte)DataTables.GetIntEntry(15), new Action<CommunicationMessage>(SceneReadFinished), node);
    }

    /// <summary>
    /// Sends a request for count.
    /// </summary>
    /// <param name="node"></param>
    private void ReadNumberOfScenes(NetworkNode node)
    {
        // The node is captured in the callback so that the count reply can queue follow-up reads
        // for the same device.
        ReadMemoryBank((ushort)DataTables.GetIntEntry(8), (byte)DataTables.GetIntEntry(15), (byte)DataTables.GetIntEntry(0), new Action<CommunicationMessage>(message => Scene_LengthReadFinished(message, node)), node);
    }

    #endregion Methods
}
