using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

internal abstract class DriverTemperatureProtectionScript : FeatureScript
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="commManager">The communication manager.</param>
	internal DriverTemperatureProtectionScript(ICommunicationManager commManager)
		: base(commManager, null)
	{
		// Each value gets a table and a single column with the same name. That key is used both
		// for FeatureData and for clearing the table before a read.
		var enabledDataTable = new DataTable(FeatureSet.DriverTemperatureProtection.Enabled);
		enabledDataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.Enabled, typeof(bool));
		var startDimDataTable = new DataTable(FeatureSet.DriverTemperatureProtection.StartDim);
		startDimDataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.StartDim, typeof(byte));
		var stopDimDataTable = new DataTable(FeatureSet.DriverTemperatureProtection.StopDim);
		stopDimDataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.StopDim, typeof(byte));
		var shutdownDataTable = new DataTable(FeatureSet.DriverTemperatureProtection.ShutDown);
		shutdownDataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.ShutDown, typeof(byte));
		var dimLevelDataTable = new DataTable(FeatureSet.DriverTemperatureProtection.DimLevel);
		dimLevelDataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.DimLevel, typeof(byte));

		// The Add calls throw if a key is already present, so each feature key can be registered
		// only once per script instance.
		FeatureData.Add(FeatureSet.DriverTemperatureProtection.Enabled, enabledDataTable);
		FeatureData.Add(FeatureSet.DriverTemperatureProtection.StartDim, startDimDataTable);
		FeatureData.Add(FeatureSet.DriverTemperatureProtection.StopDim, stopDimDataTable);
		FeatureData.Add(FeatureSet.DriverTemperatureProtection.ShutDown, shutdownDataTable);
		FeatureData.Add(FeatureSet.DriverTemperatureProtection.DimLevel, dimLevelDataTable);
	}

	#region Read

	internal void ResetEnabled(NetworkNode node)
	{
		// The cached value is cleared before the read is queued so that stale data is not shown
		// while the read is pending.
		FeatureData[FeatureSet.DriverTemperatureProtection.Enabled].Clear();
		QueueAction(
			() => ApplyEnabledReset(node),
			FeatureSet.DriverTemperatureProtection.Enabled,
			ReadWriteStatus.NeedRead,
			node);
	}

	/// <summary>
	/// Function used to set the On Off state of the device.
	/// </summary>
	/// <param name="enabled">The request data.</param>
	/// <param name="node">The network node to execute the action on.</param>
	internal void SetEnabled(bool enabled, NetworkNode node)
	{
		QueueAction(
			() => ApplyEnabled(enabled, node),
			FeatureSet.DriverTemperatureProtection.Enabled,
			ReadWriteStatus.NeedWrite,
			node);
	}

	internal void ResetParameters(NetworkNode node)
	{
		// All four value tables are cleared together because a single queued read under the Values
		// key refreshes all of them.
		FeatureData[FeatureSet.DriverTemperatureProtection.StartDim].Clear();
		FeatureData[FeatureSet.DriverTemperatureProtection.StopDim].Clear();
		FeatureData[FeatureSet.DriverTemperatureProtection.ShutDown].Clear();
		FeatureData[FeatureSet.DriverTemperatureProtection.DimLevel].Clear();
		QueueAction(
			() => ApplyValuesReset(node),
			FeatureSet.DriverTemperatureProtection.Values,
			ReadWriteStatus.NeedRead,
			node);
	}

	/// <summary>
	/// Function used to write the temperature protection values of the device.
	/// </summary>
	/// <param name="values">The values to write.</param>
	/// <param name="node">The network node to execute the action on.</param>
	internal void UpdateValues(Dictionary<string, byte> values, NetworkNode node)
	{
		// The dictionary is captured by the closure and used when the action runs, so changes made
		// to it after queuing will affect the write.
		QueueAction(
			() => ApplyValuesUpdate(values, node),
			FeatureSet.DriverTemperatureProtection.Values,
			ReadWriteStatus.NeedWrite,
			node);
	}

	#endregion

	#region Protect methods

	// Thread will call this method
	protected abstract void ApplyEnabledReset(NetworkNode node);

	/// <summary>
	/// Called from the queue to write the on/off state to the node.
	/// </summary>
	protected abstract void ApplyEnabled(bool enabled, NetworkNode node);

	// Thread will call this method
	protected abstract void ApplyValuesReset(NetworkNode node);

	// Thread will call this method
	protected abstract void ApplyValuesUpdate(Dictionary<string, byte> values, NetworkNode node);

	#endregion
}
