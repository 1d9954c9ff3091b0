/*
 * Reads and writes a node's lumi-step settings and scene table in one memory bank, filling in the
 * hooks of DynadimScriptUploader. Enable state, time settings, scene count and each scene's hour,
 * minute, dim level and fade go to fixed offsets in that bank. Reading starts with the scene
 * count; its callback queues a global-settings read and then one read per scene. Each scene reply
 * is decoded into Scenes and advances ReadIndex. Once ReadIndex equals ExpectedCount, the rows are
 * built, together with StatusOk as combined by the settings replies.
 */
using System;
using System.Collections.Generic;
using FeatureDynadimmer;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

class SceneMemorySync: DynadimScriptUploader
{
  internal SceneMemorySync(ICommunicationManager commManager) : base(commManager)
  {
  }

  /// <summary>
  /// Returns a buffer whose length comes from one table entry, with value stored at the index given
  /// by another, so single-byte fields can go through WriteMemoryBank.
  /// </summary>
  private static byte[] SingleByte(byte value)
  {
    byte[] data = new byte[DataTables.GetIntEntry(0)];
    data[DataTables.GetIntEntry(1)] = value;
    return data;
  }

  /// <summary>
  /// The write sits between UnlockMemoryBank and LockMemoryBank, so the bank is unlocked only for
  /// this one byte.
  /// </summary>
  protected override void ApplyNodeEnabledState(bool enabled, NetworkNode node)
  {
    UnlockMemoryBank((ushort)DataTables.GetIntEntry(26), node);
    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26), 
      (byte)DataTables.GetIntEntry(3), 
      SingleByte(Convert.ToByte (enabled)), 
      node);
    LockMemoryBank((ushort)DataTables.GetIntEntry(26), node);
  }

  /// <summary>
  /// The reply goes to lumiStepOverride, which turns one data byte into an enabled row.
  /// </summary>
  protected override void ApplyNodeOn(NetworkNode node)
  {
    ReadMemoryBank(
      (ushort)DataTables.GetIntEntry(26),
      (byte)DataTables.GetIntEntry(3),
      (byte)DataTables.GetIntEntry(0),
      lumiStepOverride,
      node);
  }

  protected override void WriteTimeSettings(
    int midnightLine, 
    bool timeReference, 
    bool overrideEnabled, 
    NetworkNode node)
  {
    WriteMemoryBank (
      (ushort)DataTables.GetIntEntry(26),
      (byte)DataTables.GetIntEntry(17),
      Conversion.ToBigEndianByteArray ((uint) midnightLine),
      node);

    // The settings byte is the sum of two table entries, one picked by timeReference and one by
    // overrideEnabled, so each flag pair gives its own combined value.
    int settings = timeReference ? DataTables.GetIntEntry(0) : DataTables.GetIntEntry(1);
    settings += overrideEnabled ? DataTables.GetIntEntry(1) : DataTables.GetIntEntry(2);
    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26), 
      (byte)DataTables.GetIntEntry(15), 
      SingleByte((byte)settings), node);
  }

  protected override void WriteSceneCount(int scenesCount, NetworkNode node)
  {
    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26),
      (byte)DataTables.GetIntEntry(14),
      SingleByte((byte)scenesCount),
      node);
  }

  protected override void WriteScene(DynadimScriptScene scene, int sceneNumber, NetworkNode node)
  {
    // Each scene owns a fixed-size record: base offset plus sceneNumber times the record size.
    // RequestSceneByIndex uses the same formula, and PwmMessageReceived inverts it.
    int firmwareScenesOffset = 
      DataTables.GetIntEntry(27) + 
      (sceneNumber * DataTables.GetIntEntry(17));

    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26), 
      (byte)firmwareScenesOffset, 
      SingleByte((byte)scene.Hour),
      node);
    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26), 
      (byte)(firmwareScenesOffset + DataTables.GetIntEntry(0)), 
      SingleByte((byte)scene.Minute),
      node);
    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26), 
      (byte)(firmwareScenesOffset + DataTables.GetIntEntry(2)), 
      SingleByte((byte)scene.DimLevel),
      node);
    // Fade is written as a big-endian ushort; PwmMessageReceived rebuilds it from the same two
    // bytes.
    WriteMemoryBank(
      (ushort)DataTables.GetIntEntry(26), 
      (byte)(firmwareScenesOffset + DataTables.GetIntEntry(7)), 
      Conversion.ToBigEndianByteArray((ushort)scene.Fade), node);
  }

  /// <summary>
  /// The lambda captures node, so the count reply can queue the follow-up reads for the same node.
  /// </summary>
  protected override void ReadTimingReferenceAndScenes(NetworkNode node)
  {
    ReadMemoryBank(
      (ushort)DataTables.GetIntEntry(26),
      (byte)DataTables.GetIntEntry(14),
      (byte)DataTables.GetIntEntry(0),
      message => lumiSceneMessageReceived(message, node),
      node);
  }

  /// <summary>
  /// Both replies pass through status handlers: CheckStatusFlag for the first, masterStatus for the
  /// second, which can only clear StatusOk.
  /// </summary>
  protected override void ReadGlobalSettings(NetworkNode node)
  {
    ReadMemoryBank(
      (ushort)DataTables.GetIntEntry(26),
      (byte)DataTables.GetIntEntry(17),
      (byte)DataTables.GetIntEntry(2),
      CheckStatusFlag,
      node);
    ReadMemoryBank(
      (ushort)DataTables.GetIntEntry(26),
      (byte)DataTables.GetIntEntry(15),
      (byte)DataTables.GetIntEntry(0),
      masterStatus,
      node);
  }

  protected override void RequestSceneByIndex(int sceneIndex, NetworkNode node)
  {
    int firmwareScenesOffset = 
      DataTables.GetIntEntry(27) + (sceneIndex * DataTables.GetIntEntry(17));

    ReadMemoryBank(
      (ushort)DataTables.GetIntEntry(26),
      (byte)firmwareScenesOffset,
      (byte)DataTables.GetIntEntry(17),
      this.PwmMessageReceived,
      node);
  }

  private void lumiStepOverride (CommunicationMessage message)
  {
    AddEnabledRow(message.Data[DataTables.GetIntEntry(1)] > DataTables.GetIntEntry(1));
  }

  /// <summary>
  /// status is taken from one table entry when the master bit is set; otherwise it comes from the
  /// override bit. StatusOk is ANDed with status, so once false, no later call here sets it true.
  /// </summary>
  private void masterStatus (CommunicationMessage message)
  {
    bool _masterStatus = Convert.ToBoolean (message.Data [DataTables.GetIntEntry(1)] & DataTables.GetIntEntry(0));
    bool _override = (Convert.ToBoolean (message.Data [DataTables.GetIntEntry(1)] & DataTables.GetIntEntry(2)) ? 1 : 0) == DataTables.GetIntEntry(1);
    int status = _masterStatus
      ? DataTables.GetIntEntry(1)
      : ((_override ? 1 : 0) == DataTables.GetIntEntry(1) ? 1 : 0);
    this.StatusOk = ((this.StatusOk ? 1 : 0) & status) != 0;
  }

  private void PwmMessageReceived (CommunicationMessage message)
  {
    int previousIndex = this.ReadIndex;
    this.ReadIndex = previousIndex + DataTables.GetIntEntry(0);

    // The scene number comes from the reply address rather than from ReadIndex, so replies may
    // arrive in any order.
    int sceneNumber = (message.Addr - DataTables.GetIntEntry(27)) / DataTables.GetIntEntry(17);
    int hour = message.Data[DataTables.GetIntEntry(1)];
    int minute = message.Data[DataTables.GetIntEntry(0)];
    int dimLevel = message.Data[DataTables.GetIntEntry(2)];
    int fade = (message.Data[DataTables.GetIntEntry(7)] << DataTables.GetIntEntry(14)) + message.Data[DataTables.GetIntEntry(3)];

    this.Scenes.Add(new DynadimScriptScene(fade, dimLevel, hour, minute, sceneNumber));

    // Rows are built once, when the reply count reaches the count announced by the scene-count
    // reply.
    if (this.ReadIndex == this.ExpectedCount)
      BuildSceneRows(this.Scenes, this.StatusOk);
  }

  /// <summary>
  /// If the reported count exceeds the table limit, nothing is queued and no scene is read.
  /// Otherwise the global settings are read first, then one request per scene index.
  /// </summary>
  private void lumiSceneMessageReceived(CommunicationMessage message, NetworkNode node)
  {
    List<Action> actionList;
    int scenesIndex;

    Action readSettings = ()=>{
      ReadGlobalSettings(node);
    };

    this.ExpectedCount = (int)message.Data[DataTables.GetIntEntry(1)];
    if (this.ExpectedCount > DataTables.GetIntEntry(2))
      return;

    actionList = new List<Action>();
    actionList.Add(readSettings);
    for (scenesIndex = DataTables.GetIntEntry(1); scenesIndex < this.ExpectedCount; scenesIndex += DataTables.GetIntEntry(0))
    {
      // scenesIndex is declared outside the loop, so without this copy every lambda would share it
      // and request only its final value.
      int sceneIndex = scenesIndex;
      actionList.Add(()=>{
        RequestSceneByIndex(sceneIndex, node);
      });
    }
    QueueActionsToExistingSubQueue(actionList, FeatureSet.LumiStep.Scenes, (ReadWriteStatus)DataTables.GetIntEntry(2), node);
  }
}
