/*
 * Reads and writes a per-node dimming schedule: an enabled flag, a midnight-line value, a
 * time-based flag, a minimum dim level and a time-ordered list of scenes. The queue methods clear
 * the matching FeatureData table and enqueue closures on the base queue. The closures and the
 * Reset overrides send write commands to address 0x0160, or issue memory-bank and command reads
 * whose callbacks decode the reply bytes and add rows. Scene reading is chained: a one-byte count
 * read queues one 14-byte read per scene, and the last reply publishes the sorted list. _scenes,
 * _numberOfScenes and _numberOfScenesRetreived carry that state between callbacks, so ResetScenes
 * resets them before each cycle.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Utility;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using FeatureGenerics;
using FeatureDynadimmer;
using static Utility.FeatureSet;

internal class DynadimmerScheduleFeature : DynadimFeatureScript
{
	/// <summary>
	/// Creates the single-column tables for the enabled flag and the midnight line, keyed by the
	/// same names the handlers and queue methods use to find them.
	/// </summary>
	public DynadimmerScheduleFeature(ICommunicationManager commManager)
		: base(commManager)
	{
		DataTable dynadimEnabled = new DataTable(Utility.FeatureSet.Dynadim.Enabled);
		dynadimEnabled.Columns.Add(Dynadim.Enabled, typeof(bool));
		FeatureData.Add(Utility.FeatureSet.Dynadim.Enabled, dynadimEnabled);

		DataTable dynadimMidnightLine = new DataTable(Utility.FeatureSet.Dynadim.MidnightLine);
		dynadimMidnightLine.Columns.Add(Dynadim.MidnightLine, typeof(int));
		FeatureData.Add(Utility.FeatureSet.Dynadim.MidnightLine, dynadimMidnightLine);
	}


	/// <summary>
	/// Reports bank 0x0131, which holds the midnight line, time-based flag, scene count and scene
	/// records read below.
	/// </summary>
	public override List<ushort> UsedMemoryBanks()
	{
		return new List<ushort>() { 0x0131 };
	}

	#region Methods - Write

	/// <summary>
	/// Empties the table so that it holds only the row HandleEnabledMessage adds from this read's
	/// reply.
	/// </summary>
	internal void QueueEnabledRead(NetworkNode node)
	{
		FeatureData[Utility.FeatureSet.Dynadim.Enabled].Clear();
		QueueAction(() => { ReadEnabledState(node); }, Utility.FeatureSet.Dynadim.Enabled, ReadWriteStatus.AwaitingResponse, node);
	}

	/// <summary>
	/// The queued status waits for the device to confirm the write rather than for data.
	/// </summary>
	internal void QueueEnabledWrite(bool enabled, NetworkNode node)
	{
		FeatureData[Utility.FeatureSet.Dynadim.Enabled].Rows.Clear();
		QueueAction(() => { WriteEnabledCommand(enabled, node); }, Utility.FeatureSet.Dynadim.Enabled, ReadWriteStatus.AwaitingConfirmation, node);
	}

	public override void ConfigureScenes(List<DynadimScriptScene> scenes, NetworkNode node, int maxNumberOfScenes)
	{
		//NB: imported scenes are written to given node only, not all nodes
		FeatureData[Utility.FeatureSet.Dynadim.Scenes].Rows.Clear();
		// Command 0x65 first clears the device's scene list, then every slot from 0 to
		// maxNumberOfScenes - 1 is rewritten, so no old scenes remain. Validation runs while the
		// list is built, so an out-of-range scene throws ArgumentException before anything is
		// queued, though the Scenes rows are already cleared.
		List<Action> listOfActions = new List<Action>();
		listOfActions.Add(() => { WriteClearScenesCommand(node); });
		int index = 0;
		// Slots follow time order, not input order: scenes at 18:30 and 06:00 go to slot 0 (06:00)
		// and slot 1 (18:30), the gap-free layout HandleMessageWithScenes checks for.
		foreach (var scriptScene in scenes.OrderBy(x => x.Hour).ThenBy(x => x.Minute).ToList())
		{
			var scene = scriptScene;
			ValidateScene(scene);
			// Copies the counter so each closure keeps its own slot number instead of the final
			// value of index.
			int sceneIndex = index;
			listOfActions.Add(() => { ConfigureScene(scene, sceneIndex, node, maxNumberOfScenes); });
			index++;
		}

		//Have to send blank scenes to all unused scene numbers
		for (int i = index; i < maxNumberOfScenes; i++)
		{
			var sceneIndex = i;
			// Blank slots are written with 0xFF values; HandleMessageWithScenes skips any record
			// whose hour or minute byte is 0xFF, so these are not read back as scenes.
			listOfActions.Add(() => { ConfigureScene(new DynadimScriptScene(0, 0, 0xFF, 0xFF), sceneIndex, node, maxNumberOfScenes); });
		}

		QueueActions(listOfActions, Utility.FeatureSet.Dynadim.Scenes, ReadWriteStatus.AwaitingConfirmation, node);
	}

	public override void ConfigureScene(DynadimScriptScene scene, int sceneNumber, NetworkNode node, int maxNumberOfScenes)
	{
		// Bytes not set below stay zero. Fade goes big-endian into bytes 0-1. DimLevel * 255 goes
		// high byte into 2 and low byte into 4. Minute, hour and slot go into 3, 11 and 12.
		// Example: DimLevel 100 gives 25500 = 0x639C, so byte 2 is 0x63 and byte 4 is 0x9C; for a
		// validated scene Fade is at most 255, so byte 0 is 0.
		byte[] writeMessage = new byte[14];

		writeMessage[0] = (byte)((scene.Fade >> 8) & 0x00FF);
		writeMessage[1] = (byte)(scene.Fade & 0x00FF);

		writeMessage[2] = (byte)(((scene.DimLevel * 255) >> 8) & 0x00FF);
		writeMessage[4] = (byte)((scene.DimLevel * 255) & 0x00FF);

		writeMessage[3] = (byte)(scene.Minute & 0x00FF);
		writeMessage[11] = (byte)(scene.Hour & 0x00FF);
		writeMessage[12] = (byte)(sceneNumber & 0x00FF);

		WriteCommandEntry(0x0160, 0x32, writeMessage, node, true);
	}

	/// <summary>
	/// Accepts Fade and DimLevel in 0..255, Hour in 0..23 and Minute in 0..59, and throws
	/// ArgumentException naming the field and value otherwise. The 255 cap keeps DimLevel * 255 at
	/// most 65025, which fits the two bytes ConfigureScene sends.
	/// </summary>
	protected void ValidateScene(DynadimScriptScene scene)
	{
		// A whole bunch of checks to ensure data values within range
		if (scene.Fade > 255)
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Utility.FeatureSet.Dynadim.Fade, scene.Fade));
		}

		if (scene.Fade < 0)
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Utility.FeatureSet.Dynadim.Fade, scene.Fade));
		}

		if (scene.DimLevel > 255)
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Utility.FeatureSet.Dynadim.DimLevel, scene.DimLevel)); ;
		}

		if (scene.DimLevel < 0)
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Utility.FeatureSet.Dynadim.DimLevel, scene.DimLevel)); ;
		}

		if ((scene.Hour > 23) || (scene.Hour < 0))
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Utility.FeatureSet.Dynadim.Hour, scene.Hour)); ;
		}

		if ((scene.Minute > 59) || (scene.Minute < 0))
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Utility.FeatureSet.Dynadim.Minute, scene.Minute));
		}
	}

	protected void AddEnabledRow(bool enabled)
	{
		FeatureData[Utility.FeatureSet.Dynadim.Enabled].Rows.Add(enabled);
	}

	/// <summary>
	/// Sends command 0x01 with the flag byte first and 0x04 second.
	/// </summary>
	protected virtual void WriteEnabledCommand(bool enabled, NetworkNode node)
	{
		byte[] writeMessage = new byte[2];
		writeMessage[1] = 0x04;
		writeMessage[0] = (byte)(enabled ? 0x01 : 0x00);

		WriteCommandEntry(0x0160, 0x01, writeMessage, node, true);
	}

	/// <summary>
	/// Sends only the low 16 bits, big-endian: 300 becomes 0x01, 0x2C, and 65836 sends those same
	/// bytes.
	/// </summary>
	protected override void InternalSetMidnightLine(int midnightLine, NetworkNode node)
	{
		byte high = (byte)((midnightLine >> 8) & 0xFF);
		byte low = (byte)midnightLine;
		byte[] message = { high, low };

		WriteCommandEntry(0x0160, 0x63, message, node, true);
	}

	/// <summary>
	/// Sends command 0x64 with one byte: 0x00 for false, 0x01 for true.
	/// </summary>
	protected override void InternalSetTimeBased(bool timeBased, NetworkNode node)
	{
		byte[] message;

		if (timeBased == false)
		{
			message = new byte[1];
		}
		else
		{
			message = new byte[1];
			message[0] = 0x01;
		}

		WriteCommandEntry(0x0160,  0x64, message, node, true);
	}

	protected void WriteClearScenesCommand(NetworkNode node)
	{
		WriteCommandEntry(0x0160, 0x65, new byte[1], node, true);
	}
	#endregion


	#region Methods - Read

	/// <summary>
	/// Reads one byte at offset 0x0B of bank 0x0067; HandleEnabledMessage takes bit 0x08 of it as
	/// the flag.
	/// </summary>
	protected virtual void ReadEnabledState(NetworkNode node)
	{
		ReadMemoryBank(0x0067, 0x0B, 0x01, HandleEnabledMessage, node);
	}

	protected override void ResetMinDimLevel(NetworkNode node)
	{
		// Tries command 0x005E first; HandleMessageAtNode falls back to a bank read if that
		// command fails.
		ReadCommand(0x005E, message => HandleMessageAtNode(message, node), node);
	}

	protected override void ResetMidnightLine(NetworkNode node)
	{
		// Reads two bytes at offset 0x03, which HandleMessage decodes.
		ReadMemoryBank(0x0131, 0x03, 0x02, HandleMessage, node);
	}

	protected override void ResetTimeBased(NetworkNode node)
	{
		// Reads one byte at offset 0x19; any nonzero value means time-based.
		ReadMemoryBank(0x0131, 0x19, 0x01, ParseStartSceneEditMode, node);
	}

	protected override void ResetScenes(NetworkNode node, int maxNumberOfScenes)
	{
		// These are reset before the count read because HandleMessageWithScenes publishes only
		// when the retrieved count reaches _numberOfScenes.
		_scenes = new List<DynadimScriptScene>();
		_numberOfScenesRetreived = 0;
		_numberOfScenes = 0;
		ReadSceneDataBank(node, maxNumberOfScenes);
	}

	protected virtual void HandleEnabledMessage(CommunicationMessage message)
	{
		AddEnabledRow((message.Data[0] & 0x08) > 0x00);
	}

	protected override void HandleMessage(CommunicationMessage message)
	{
		// Swaps the bytes so that BitConverter, which uses the host byte order, treats Data[0] as
		// the high byte on a little-endian host: 0x01, 0x2C gives 300 and 0xFF, 0xC4 gives -60.
		byte[] tempArray = new byte[2] { message.Data[1], message.Data[0] };
		AddMidnightLineRow(BitConverter.ToInt16(tempArray, 0));
	}

	protected override void ParseStartSceneEditMode(CommunicationMessage message)
	{
		AddTimeBasedRow(Convert.ToBoolean(message.Data[0]));
	}

	protected override void HandleMessageWithScenes(CommunicationMessage message, int maxNumberOfScenes)
	{
		// Each reply is one record with the slot in byte 0, hour in 1 and minute in 2. Dim level
		// is little-endian in 3-4 and divided by 255, so 0x9C, 0x63 gives 25500 / 255 = 100. Fade
		// is big-endian in 11-12. A record with 0xFF as hour or minute still counts toward
		// completion but is not added.
		_numberOfScenesRetreived++;

		int sceneIndex = message.Data[0];
		int hour = message.Data[1];
		int minute = message.Data[2];
		int fade = (message.Data[11] << 8) + message.Data[12];
		int dimLevel = ((message.Data[4] << 8) + message.Data[3]) / 255;

		if (hour != 0xFF && minute != 0xFF)
		{
			_scenes.Add(new DynadimScriptScene(fade, dimLevel, hour, minute, sceneIndex));
		}

		// This runs on the reply that brings the count up to the number QueueSceneReads stored. If
		// that number is zero, no reads are queued and AddScenes is not called in this cycle.
		if (_numberOfScenesRetreived == _numberOfScenes)
		{
			_scenes = _scenes.OrderBy(x => x.Hour).ThenBy(x => x.Minute).ToList();

			// sceneDefaultTrigger stays true only if the time-sorted scenes carry indices 0, 1, 2,
			// … with no gap. This matches the layout ConfigureScenes writes.
			int expectedIndex = 0;
			bool sceneDefaultTrigger = true;

			// Example: slots 0, 1, 3 in time order clear the flag at the third scene, and slots 1,
			// 0 clear it at the first.
			foreach (DynadimScriptScene scene in _scenes)
			{
				if (scene.SceneIndex != expectedIndex)
				{
					sceneDefaultTrigger = false;
					break;
				}
				expectedIndex++;
			}
			AddScenes(_scenes, sceneDefaultTrigger);
		}
	}

	protected virtual void QueueSceneReads(CommunicationMessage message, NetworkNode node, int maxNumberOfScenes)
	{
		// Byte 0 of the count reply is the number of records. One record read per record is
		// appended to the existing Scenes sub-queue.
		_numberOfScenes = message.Data[0];
		AddNumberOfScenesRow(_numberOfScenes);
		List<Action> listOfActions = new List<Action>();
		for (int i = 0; i < _numberOfScenes; i++)
		{
			listOfActions.Add(new Action(() => { ReadSceneCountBank(node, maxNumberOfScenes); }));
		}
		QueueActionsToExistingSubQueue(listOfActions, Utility.FeatureSet.Dynadim.Scenes, ReadWriteStatus.AwaitingResponse, node);
	}

	protected override void HandleMessageAtNode(CommunicationMessage message, NetworkNode node)
	{
		if (message.Result != Result.Success && message.Type == MessageType.Command)
		{
			// After a failed command reply, the minimum dim level is re-queued as a read of offset
			// 0x67 in bank 0x0133, and that read's reply comes back to this same handler.
			SetReadWriteStatus(true);
			QueueActionsToExistingSubQueue(
									  new List<Action>
									  {
										  new Action(() =>  ReadMinDimBank(node))
									  },
								Utility.FeatureSet.Dynadim.MinDimLevel, ReadWriteStatus.AwaitingResponse, node);
			return;
		}

		int minDimLevel = message.Data[0];
		// Only replies of type Command are converted from arc power with ArcPowerToLightLevel; any
		// other reply's byte is stored unchanged.
		if (message.Type == MessageType.Command)
		{
			minDimLevel = Utility.Dali.ArcPowerToLightLevel(minDimLevel);
		}
		AddMinDimLevelRow(minDimLevel);
	}

	protected virtual void ReadMinDimBank(NetworkNode node)
	{
		ReadMemoryBank(0x0133, 0x67, 0x01, message => HandleMessageAtNode(message, node), node);
	}

	protected virtual void ReadSceneDataBank(NetworkNode node, int maxNumberOfScenes)
	{
		// Reads the one-byte scene count at offset 0x0E, then passes the reply to QueueSceneReads
		// with the node and limit held in the closure.
		ReadMemoryBank(0x0131, 0x0E, 0x01, message => QueueSceneReads(message, node, maxNumberOfScenes), node);
	}

	protected virtual void ReadSceneCountBank(NetworkNode node, int maxNumberOfScenes)
	{
		// Reads one 14-byte scene record at offset 0x08 of bank 0x0131 for
		// HandleMessageWithScenes.
		ReadMemoryBank(0x0131, 0x08, 0x0E, message => HandleMessageWithScenes(message, maxNumberOfScenes), node);
	}
	#endregion
}
