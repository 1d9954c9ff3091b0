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
/// This class controls the reading and writing of the LumiStep feature.
/// </summary>
internal class DynadimScriptUploader : DynadimScheduler
{
    #region Constructor
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="commManager"></param>
    internal DynadimScriptUploader(ICommunicationManager commManager) : base(commManager) { }
    #endregion

    #region Overrides

    /// <summary>
    /// Gets a list of all memory banks used by this feature.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { (ushort)DataTables.GetIntEntry(26) };
    }

    /// <summary>
    /// Reads this feature from the communication manager's lighting network.
    /// </summary>
    /// <param name="node"></param>
    protected override void ApplyNodeOff(NetworkNode node)
    {
        // The read state is reset before the count request, so replies left over from an earlier
        // read are not mixed into this one.
        ReadIndex = DataTables.GetIntEntry(1);
        ExpectedCount = DataTables.GetIntEntry(1);
        StatusOk = DataTables.GetIntEntry(0) != 0;
        Scenes.Clear();

        ReadTimingReferenceAndScenes(node);
    }

    /// <summary>
    /// Checks the generated scenes and queues the write to the lamp(s).
    /// </summary>
    /// <param name="dimPeriod"></param>
    /// <param name="dimLevel"></param>
    /// <param name="node"></param>
    protected override void ApplyDimSchedule(int dimPeriod, int dimLevel, NetworkNode node)
    {
        var scenes = CreateScenes(dimPeriod, dimLevel);

        foreach (var scene in scenes)
        {
            // Every scene is checked before anything is queued, so a single bad scene stops the
            // whole write with nothing sent to the lamp.
            if (scene.Fade != 0)
            {
                throw new ArgumentException(
                    string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        StringLookup.GetString(18802),
                        StringLookup.GetString(18793)
                    )
                );
            }
            // The range is inclusive at both ends.
            if (scene.DimLevel > DataTables.GetIntEntry(5) || scene.DimLevel < DataTables.GetIntEntry(1))
            {
                throw new ArgumentException(
                    string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        StringLookup.GetString(18787),
                        StringLookup.GetString(18783)
                    )
                );
            }
            // Only three hour values are accepted, and one of them is zero.
            if (scene.Hour != DataTables.GetIntEntry(11) && scene.Hour != 0 && scene.Hour != DataTables.GetIntEntry(4))
            {
                throw new ArgumentException(
                    string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        StringLookup.GetString(18769),
                        StringLookup.GetString(18764)
                    )
                );
            }
            if (scene.Minute != 0)
            {
                throw new ArgumentException(
                    string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        StringLookup.GetString(18748),
                        StringLookup.GetString(18793)
                    )
                );
            }
        }

        // The write is queued rather than run here, so the scenes go to the lamp when the queue
        // reaches this action.
        QueueAction(
            () => WriteScenes(scenes, node),
            Utility.FeatureSet.LumiStep.Scenes,
            (ReadWriteStatus)DataTables.GetIntEntry(3),
            node
        );
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Write all of the lamp's scenes to flash.
    /// </summary>
    /// <param name="scenes"></param>
    /// <param name="node"></param>
    protected void WriteScenes(List<DynadimScriptScene> scenes, NetworkNode node)
    {
        // The bank is unlocked before any write and locked again only after the last scene. If a
        // write throws, the lock step is never reached.
        UnlockMemoryBank((ushort)DataTables.GetIntEntry(26), node);

        // All three global settings are written from the same table entry, so the timing reference
        // and the override flag both depend on whether that entry is non-zero.
        WriteTimeSettings(DataTables.GetIntEntry(1), DataTables.GetIntEntry(1) != 0, DataTables.GetIntEntry(1) != 0, node);

        int sceneCount = scenes.Count;
        // The count is written before the scenes and taken from the unsorted list, which has the
        // same length as the sorted one.
        WriteSceneCount(sceneCount, node);

        // Scenes are written in time order, so a scene's slot number matches its place in the day
        // and not the order it was generated in.
        var orderedScenes = scenes.OrderBy(x => x.Hour).ThenBy(x => x.Minute).ToList();
        for (int scene = DataTables.GetIntEntry(1); scene < orderedScenes.Count; scene += DataTables.GetIntEntry(0))
        {
            WriteScene(orderedScenes[scene], scene, node);
        }

        LockMemoryBank((ushort)DataTables.GetIntEntry(26), node);
    }

    /// <summary>
    /// Write all of the global settings (common to all Lumi Step scenes) managed by this feature.
    /// </summary>
    /// <param name="midnightLine"></param>
    /// <param name="timeReference"></param>
    /// <param name="overrideEnabled"></param>
    /// <param name="node"></param>
    protected virtual void WriteTimeSettings(int midnightLine, bool timeReference, bool overrideEnabled, NetworkNode node)
    {
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(3), Conversion.ToBigEndianByteArray((ushort)midnightLine), node);

        byte[] timeReferenceData = new byte[DataTables.GetIntEntry(0)];
        timeReferenceData[DataTables.GetIntEntry(1)] = Convert.ToByte(timeReference);
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(4), timeReferenceData, node);

        byte[] overrideData = new byte[DataTables.GetIntEntry(0)];
        overrideData[DataTables.GetIntEntry(1)] = Convert.ToByte(overrideEnabled);
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(14), overrideData, node);
    }

    /// <summary>
    /// Write the number of Lumi Step scenes.
    /// </summary>
    /// <param name="scenesCount"></param>
    /// <param name="node"></param>
    protected virtual void WriteSceneCount(int scenesCount, NetworkNode node)
    {
        byte[] data = new byte[DataTables.GetIntEntry(0)];
        // The count is cast to a byte, so a list of more than 255 scenes would store only the low
        // byte of its length.
        data[DataTables.GetIntEntry(1)] = (byte)scenesCount;
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(27), data, node);
    }

    /// <summary>
    /// Write all of the individual scene settings.
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="sceneNumber"></param>
    /// <param name="node"></param>
    protected virtual void WriteScene(DynadimScriptScene scene, int sceneNumber, NetworkNode node)
    {
        // Each scene is a fixed-size block placed after the base address. The address is cast to a
        // byte when written, so a large enough scene number wraps around.
        int address = (DataTables.GetIntEntry(28) + (sceneNumber * DataTables.GetIntEntry(17)));

        byte[] hourData = new byte[DataTables.GetIntEntry(0)];
        // Hour, minute and level are cast to a byte, so any value above 255 keeps only its low
        // byte.
        hourData[DataTables.GetIntEntry(1)] = (byte)scene.Hour;
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)address, hourData, node);

        byte[] minuteData = new byte[DataTables.GetIntEntry(0)];
        minuteData[DataTables.GetIntEntry(1)] = (byte)scene.Minute;
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)(address + DataTables.GetIntEntry(0)), minuteData, node);

        byte[] dimLevelData = new byte[DataTables.GetIntEntry(0)];
        dimLevelData[DataTables.GetIntEntry(1)] = (byte)scene.DimLevel;
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)(address + DataTables.GetIntEntry(2)), dimLevelData, node);

        // The fade is written as a big-endian unsigned value, unlike the single-byte hour, minute
        // and level fields.
        WriteMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)(address + DataTables.GetIntEntry(7)), Conversion.ToBigEndianByteArray((ushort)scene.Fade), node);
    }

    /// <summary>
    /// Read the start of Lumi Step memory to get the number of scenes present.
    /// </summary>
    /// <param name="node"></param>
    protected virtual void ReadTimingReferenceAndScenes(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(27), (byte)DataTables.GetIntEntry(0), (msgData) => ReadFeature(msgData, node), node);
    }

    /// <summary>
    /// Reads the override enable, the timing reference and the midnight line.
    /// </summary>
    /// <param name="node"></param>
    protected virtual void ReadGlobalSettings(NetworkNode node)
    {
        ReadMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(14), (byte)DataTables.GetIntEntry(0), (msgData) => ApplyConvertedStatus(msgData), node);
        ReadMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(4), (byte)DataTables.GetIntEntry(0), (msgData) => TimeBasedWriteFinished(msgData), node);
        ReadMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)DataTables.GetIntEntry(3), (byte)DataTables.GetIntEntry(2), (msgData) => CheckStatusFlag(msgData), node);
    }

    /// <summary>
    /// Reads an individual Lumi Step scene from memory.
    /// </summary>
    /// <param name="sceneIndex"></param>
    /// <param name="node"></param>
    protected virtual void RequestSceneByIndex(int sceneIndex, NetworkNode node)
    {
        int address = DataTables.GetIntEntry(28) + (sceneIndex * DataTables.GetIntEntry(17));
        ReadMemoryBank((ushort)DataTables.GetIntEntry(26), (byte)address, (byte)DataTables.GetIntEntry(17), (msgData) => ReadFeature(msgData), node);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Parses the response from the above method.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="node"></param>
    private void ReadFeature(CommunicationMessage message, NetworkNode node)
    {
        // The first byte of the reply holds the number of scenes stored on the lamp.
        ExpectedCount = (int)message.Data[DataTables.GetIntEntry(1)];

        // When the stored count is above the limit, reading stops here: no global settings or
        // scenes are requested and no rows are built.
        if (ExpectedCount > DataTables.GetIntEntry(2))
        {
            return;
        }

        List<Action> queuedEvents = new List<Action>();

        queuedEvents.Add(() => ReadGlobalSettings(node));

        for (int sceneIndex = DataTables.GetIntEntry(1); sceneIndex < ExpectedCount; sceneIndex += DataTables.GetIntEntry(0))
        {
            // Each closure gets its own copy of the index; capturing the loop variable would leave
            // every queued request pointing at its final value.
            int index = sceneIndex;
            queuedEvents.Add(() => RequestSceneByIndex(index, node));
        }

        // The global settings are read first, then each scene in index order, all within the
        // existing sub-queue.
        QueueActionsToExistingSubQueue(queuedEvents, Utility.FeatureSet.LumiStep.Scenes, (ReadWriteStatus)DataTables.GetIntEntry(2), node);
    }

    /// <summary>
    /// Stores the received report to process once all reports are in.
    /// </summary>
    /// <param name="message"></param>
    private void ReadFeature(CommunicationMessage message)
    {
        // ReadIndex counts the replies received, and the scene rows are built only when it reaches
        // ExpectedCount.
        int currentCount = ReadIndex;

        ReadIndex = currentCount + DataTables.GetIntEntry(0);

        // The scene index is recovered from the reply's address, so replies that arrive out of
        // order are still given the right position.
        int sceneIndex = ((message.Addr - DataTables.GetIntEntry(28)) / DataTables.GetIntEntry(17));
        int hour = message.Data[DataTables.GetIntEntry(1)];
        int minute = message.Data[DataTables.GetIntEntry(0)];
        int dimLevel = message.Data[DataTables.GetIntEntry(2)];
        // The fade is rebuilt from two bytes of the scene block, shifting the byte at one offset
        // above the byte at the other before adding them.
        int fade = (message.Data[DataTables.GetIntEntry(7)] << DataTables.GetIntEntry(14)) + message.Data[DataTables.GetIntEntry(3)];

        Scenes.Add(new DynadimScriptScene(fade, dimLevel, hour, minute, sceneIndex));

        // If a scene reply never arrives, this equality is never met and no rows are built.
        if (ReadIndex == ExpectedCount)
        {
            BuildSceneRows(Scenes, StatusOk);
        }
    }

    #endregion
}
