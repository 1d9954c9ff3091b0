using System;
using System.Collections.Generic;
using System.Data;

using CommLayer;
using CommLayerInterface;

using FeatureDynadimmer;

using FeatureGenerics.Scripts;

using NetworkLayout;

using Utility;

/// <summary>
/// Base class for dynadim scripts. It holds the feature tables, and subclasses supply the
/// device-specific reads, writes and message handling.
/// </summary>
internal abstract class DynadimFeatureScript : FeatureScript
{
	/// <summary>
	/// Command value passed to WriteCommand when a direct light level is sent.
	/// </summary>
	private const int DIRECT_ARC_POWER_CONTROL = -1;

	/// <summary>
	/// Scenes gathered while a scene read runs, and how many were counted, asked for and answered.
	/// </summary>
	protected List<DynadimScriptScene> _scenes = new List<DynadimScriptScene>();
	protected int _numberOfScenes;
	protected int _numberOfScenesRead;
	protected int _numberOfScenesRetreived;

	/// <summary>
	/// Constructor, initializes local elements
	/// </summary>
	/// <param name="commManager">The communication manager</param>
	protected DynadimFeatureScript(ICommunicationManager commManager) : base(commManager, null)
	{
		// Rows are added later as positional object arrays, so these columns must stay in this
		// order.
		var scenesTable = new DataTable(
				FeatureSet.Dynadim.Scenes);
		scenesTable.Columns.Add(
				FeatureDynadimmer.DynadimDataStrings.Column_Number,
				typeof(int));
		scenesTable.Columns.Add(
				FeatureDynadimmer.DynadimDataStrings.Column_DimLevel,
				typeof(int));
		scenesTable.Columns.Add(
				FeatureDynadimmer.DynadimDataStrings.Column_TimeInMinutes,
				typeof(int));
		scenesTable.Columns.Add(
				FeatureDynadimmer.DynadimDataStrings.Column_FadeInSeconds,
				typeof(int));
		scenesTable.Columns.Add(
				FeatureDynadimmer.DynadimDataStrings.Column_IsConfigurationValid,
				typeof(bool));

		var minDimTable = new DataTable(
				FeatureSet.Dynadim.MinDimLevel);
		minDimTable.Columns.Add(
				FeatureDynadimmer.DynadimDataStrings.Column_MinDimLevel,
				typeof(int));

		var isTimeTable = new DataTable(
				FeatureSet.Dynadim.TimeBased);
		// This column has the same name as its table.
		isTimeTable.Columns.Add(
				FeatureSet.Dynadim.TimeBased,
				typeof(bool));

		var scenesHasExecutedTable = new DataTable(
				FeatureSet.Dynadim.NumberOfScenes);
		scenesHasExecutedTable.Columns.Add(FeatureDynadimmer.DynadimDataStrings.Column_NumberOfScenes, typeof(int));

		// These keys must match the ones the Queue and Add methods use, because indexing
		// FeatureData with an unregistered key fails.
		FeatureData.Add(
			FeatureSet.Dynadim.Scenes,
			scenesTable);
		FeatureData.Add(
			FeatureSet.Dynadim.MinDimLevel,
			minDimTable);
		FeatureData.Add(
			FeatureSet.Dynadim.TimeBased,
			isTimeTable);
		FeatureData.Add(
			FeatureSet.Dynadim.NumberOfScenes,
			scenesHasExecutedTable);
	}

	#region Public

	/// <summary>
	/// Queues the scene request for the selected node
	/// </summary>
	/// <param name="node">The selected node</param>
	/// <param name="maxNumberOfScenes">Max number of scenes</param>
	public void QueueSceneReset(NetworkNode node, int maxNumberOfScenes)
	{
		// The old rows are cleared before the read is queued, so stale scenes are not read while
		// the request is pending.
		FeatureData[FeatureSet.Dynadim.Scenes].Clear();
		QueueAction(
			()
			=> ResetScenes(node, maxNumberOfScenes),
			FeatureSet.Dynadim.Scenes,
			ReadWriteStatus.Read,
			node);
	}

	/// <summary>
	/// Reads the minimum dimming level from the selected node
	/// </summary>
	/// <param name="node">The selected node</param>
	public void QueueMinDimLevelReset(NetworkNode node)
	{
		FeatureData[FeatureSet.Dynadim.MinDimLevel].Clear();
		QueueAction(
			()
			=> ResetMinDimLevel(node),
			FeatureSet.Dynadim.MinDimLevel,
			ReadWriteStatus.Read,
			node);
	}

	/// <summary>
	/// Read the the midnight Line from the selected node
	/// </summary>
	/// <param name="node">The selected node</param>
	public void QueueMidnightLineReset(NetworkNode node)
	{
		FeatureData[FeatureSet.Dynadim.MidnightLine].Clear();
		QueueAction(
			()
			=> ResetMidnightLine(node),
			FeatureSet.Dynadim.MidnightLine,
			ReadWriteStatus.Read,
			node);
	}

	/// <summary>
	/// Reads if the device has time based scenes or partition based
	/// </summary>
	/// <param name="node">The selected node</param>
	public void QueueTimeBasedReset(NetworkNode node)
	{
		FeatureData[FeatureSet.Dynadim.TimeBased].Clear();
		QueueAction(
			()
			=> ResetTimeBased(node),
			FeatureSet.Dynadim.TimeBased,
			ReadWriteStatus.Read,
			node);
	}

	/// <summary>
	/// Sets the light level of the light, outside of the schedule
	/// </summary>
	/// <param name="lightLevel">The light level to send</param>
	/// <param name="node">The node with the light level</param>
	public void QueueLightLevel(
			byte lightLevel,
			NetworkNode node)
	{
		// A direct light level is written without clearing or filling any table. It goes outside
		// the schedule and stores no result.
		QueueAction(
			()
			=> WriteCommand(
				DIRECT_ARC_POWER_CONTROL,
				new byte[] { lightLevel },
				node),
			FeatureSet.Dynadim.LightLevel,
			ReadWriteStatus.Write,
			node);
	}

	/// <summary>
	/// Writes to the device whether the device should display scheduled triggers as time or partitions
	/// </summary>
	/// <param name="timeBased">Whether the scheduled triggers are time based [true] or partition based [false]</param>
	/// <param name="node">The selected node</param>
	public virtual void QueueTimeBased(
			bool timeBased,
			NetworkNode node)
	{
		// The stale value is cleared so that the next property update picks up the value read back
		// after this write.
		FeatureData[FeatureSet.Dynadim.TimeBased].Rows.Clear();
		QueueAction(
			()
			=> InternalSetTimeBased(timeBased, node),
			FeatureSet.Dynadim.TimeBased,
			ReadWriteStatus.Write,
			node);
	}

	/// <summary>
	/// Writes the midnight line to the device
	/// </summary>
	/// <param name="midnightLine">Value to set the midday line to [0, 143]</param>
	/// <param name="node">The selected node</param>
	public void QueueMidnightLine(
			int midnightLine,
			NetworkNode node)
	{
		// throw an exception if the midnight line falls outside of the expected range
		if (midnightLine < DynadimDataStrings.MinimumMidnightLine
			|| midnightLine > DynadimDataStrings.MaximumMidnightLine)
		{
			// Both bounds are inclusive. The exception is thrown before any clearing or queueing,
			// so an out-of-range value leaves the stored data and queue as they were.
			throw new ArgumentException(string.Format(
					FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange,
					DynadimDataStrings.Column_MidnightLine,
					DynadimDataStrings.PropertiesMidnightLine));
		}

		// Clear the current data so that when we update the properties we will get the most recent value
		FeatureData[FeatureSet.Dynadim.MidnightLine].Rows.Clear();
		QueueAction(
			() => InternalSetMidnightLine(midnightLine, node),
			FeatureSet.Dynadim.MidnightLine,
			ReadWriteStatus.Write,
			node);
	}

	/// <summary>
	/// Adds the scenes to the feature data
	/// </summary>
	/// <param name="scenes">The scenes to store</param>
	/// <param name="configurationValid">Whether the configuration of the scenes is valid</param>
	public void AddScenes(List<DynadimScriptScene> scenes, bool configurationValid)
	{
		// An empty list adds no rows. Rows are appended to the existing ones, so a caller that
		// wants a fresh table must clear it first.
		foreach (var scene in scenes)
		{
			var table = FeatureData[FeatureSet.Dynadim.Scenes].Rows;
			// Values are matched to columns by position. The same configurationValid flag is
			// written on every row.
			table.Add(new object[]
						{
							scene.Fade,
							scene.DimLevel,
							scene.Hour,
							scene.Minute,
							configurationValid
						});
		}
	}

	#endregion Public

	/// <summary>
	/// Writes to the selected node
	/// </summary>
	/// <param name="scenes">The scene data to write to the device</param>
	/// <param name="node">The selected node</param>
	/// <param name="maxNumberOfScenes">Max number of scenes</param>
	public abstract void ConfigureScenes(
			List<DynadimScriptScene> scenes,
			NetworkNode node,
			int maxNumberOfScenes);

	/// <summary>
	/// Writes a single scene. scenes must be written individually for the device to remain in scene edit mode
	/// </summary>
	/// <param name="scene">The scene to write to the device</param>
	/// <param name="sceneNumber">0 indexed order of this scene</param>
	/// <param name="node">The selected node</param>
	/// <param name="maxNumberOfScenes">Max number of scenes</param>
	public abstract void ConfigureScene(
			DynadimScriptScene scene,
			int sceneNumber,
			NetworkNode node,
			int maxNumberOfScenes);

	/// <summary>
	/// Reads the minimum dimming level from the selected node
	/// </summary>
	/// <param name="node">The selected node</param>
	protected abstract void ResetMinDimLevel(NetworkNode node);

	/// <summary>
	/// Reads the the midnight Line from the selected node
	/// </summary>
	/// <param name="node">The selected node</param>
	protected abstract void ResetMidnightLine(NetworkNode node);

	/// <summary>
	/// Reads if the device uses hours or switches to be displayed as the scheduled triggers
	/// </summary>
	/// <param name="node">The selected node</param>
	protected abstract void ResetTimeBased(NetworkNode node);

	/// <summary>
	/// Handles the scenes of the selected node
	/// </summary>
	/// <param name="node">The selected node</param>
	/// <param name="maxNumberOfScenes">Max number of scenes</param>
	protected abstract void ResetScenes(NetworkNode node, int maxNumberOfScenes);

	/// <summary>
	/// Writes the midnight line to the device
	/// </summary>
	/// <param name="midnightLine">Between 0 and 143</param>
	/// <param name="node">Node to modify</param>
	protected abstract void InternalSetMidnightLine(int midnightLine, NetworkNode node);

	/// <summary>
	/// Writes to the device if the schedule will use time or switches to submit the scenes
	/// </summary>
	/// <param name="timeBased">If we want to use time or switches to submit the scenes</param>
	/// <param name="node">The node to modify</param>
	protected abstract void InternalSetTimeBased(bool timeBased, NetworkNode node);

	/// <summary>
	/// Informs the collectors that a new communication occurred that used CommandExecuter
	/// </summary>
	/// <param name="message">The received message, it is ignored</param>
	/// <param name="node">The selected node</param>
	protected abstract void HandleMessageAtNode(CommunicationMessage message, NetworkNode node);

	/// <summary>
	/// Informs the collectors that a new communication occurred that used CommandExecuter
	/// </summary>
	/// <param name="message">The received message, it is ignored</param>
	protected abstract void HandleMessage(CommunicationMessage message);

	/// <summary>
	/// Put the device into scene edit mode
	/// </summary>
	/// <param name="message">The message we are parsing</param>
	protected abstract void ParseStartSceneEditMode(CommunicationMessage message);

	/// <summary>
	/// Update the collectors for the way we handle minimum dimming
	/// </summary>
	/// <param name="message">The message we are processing</param>
	/// <param name="maxNumberOfScenes">Max number of scenes</param>
	protected abstract void HandleMessageWithScenes(
			CommunicationMessage message,
			int maxNumberOfScenes);

	/// <summary>
	/// Adds the minimum dim level to the table
	/// </summary>
	/// <param name="minDimLevel">The current minimum dim level</param>
	protected void AddMinDimLevelRow(
			int minDimLevel)
	{
		// Appends rather than replaces. The matching Queue method clears the table before the
		// read, so normally this gives a single row.
		var table = FeatureData[FeatureSet.Dynadim.MinDimLevel].Rows;
		table.Add(new object[]
					{
						minDimLevel
					});
	}

	/// <summary>
	/// Adds the midnight line to the table
	/// </summary>
	/// <param name="midnightLine">The Associated midnight line that the dynadim endpoint has</param>
	protected void AddMidnightLineRow(
			int midnightLine)
	{
		var table = FeatureData[FeatureSet.Dynadim.MidnightLine].Rows;
		// Appends to the midnight line table, which QueueMidnightLineReset and QueueMidnightLine
		// clear before their queued actions run.
		table.Add(new object[]
					{
						midnightLine
					});
	}

	/// <summary>
	/// Adds if the scenes are shown as time based or switch based to the table
	/// </summary>
	/// <param name="timeBased">If the data should be shown as time or counted switches</param>
	protected void AddTimeBasedRow(bool timeBased)
	{
		var table = FeatureData[FeatureSet.Dynadim.TimeBased].Rows;
		// The value goes into the column that shares its name with the TimeBased table.
		table.Add(new object[]
					{
						timeBased
					});
	}


	/// <summary>
	/// Adds the number of scenes to the feature data
	/// </summary>
	/// <param name="numberOfScenes">The number of scenes to store</param>
	protected void AddNumberOfScenesRow(int numberOfScenes)
	{
		var table = FeatureData[FeatureSet.Dynadim.NumberOfScenes].Rows;
		// Appends a row each time it is called. Nothing in this class clears this table.
		table.Add(new object[]
					{
						numberOfScenes
					});
	}

}
