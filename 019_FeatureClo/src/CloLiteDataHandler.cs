using System.Collections.Generic;
using System.Data;
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// CLO-Lite keeps its schedule as a straight line given by the maximum working hours and the
/// initial power level: the line is written to the device as scenes, and the scenes read back
/// give the two values again.
/// </summary>
class CloLiteDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
	private CloLiteViewModelData ModelData => (CloLiteViewModelData)Model;

	private CloLiteViewModelData TempModelData => (CloLiteViewModelData)TempModel;

	public CloLiteDataHandler(CloLiteViewModel model) : base(model, FeatureSet.CloLite)
	{
	}

	public bool IsDataValidForSaving()
	{
		return Model.IsValid;
	}

	public FeatureData GetFeatureData(bool allowSaving)
	{
		var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
		if (!Model.IsValid)
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
			return data;
		}

		var enabledTable = new DataTable(FeatureSet.CloLite.Enabled);
		enabledTable.Columns.Add(FeatureSet.CloLite.Enabled, typeof(bool));
		enabledTable.Rows.Add(Model.FeatureEnabled);
		data.ItemData.Add(FeatureSet.CloLite.Enabled, new FeatureItemData {ItemName = FeatureSet.CloLite.Enabled, FeatureData = enabledTable});

		var valuesTable = new DataTable(FeatureSet.CloLite.Values);
		valuesTable.Columns.Add(FeatureSet.CloLite.MaximumWorkingHours, typeof(int));
		valuesTable.Columns.Add(FeatureSet.CloLite.InitialPowerLevel, typeof(int));
		valuesTable.Rows.Add(ModelData.MaximumWorkingHours.Value, ModelData.InitialPowerLevel.Value);
		data.ItemData.Add(FeatureSet.CloLite.Values, new FeatureItemData {ItemName = FeatureSet.CloLite.Values, FeatureData = valuesTable});

		return data;
	}

	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		if (!data.ItemData.ContainsKey(FeatureSet.CloLite.Enabled) || !data.ItemData.ContainsKey(FeatureSet.CloLite.Values))
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
			return null;
		}

		var ret = (CloLiteViewModelData)ModelData.Clone();
		ret.FeatureEnabled = (bool)data.ItemData[FeatureSet.CloLite.Enabled].FeatureData.Rows[0][FeatureSet.CloLite.Enabled];

		DataRow values = data.ItemData[FeatureSet.CloLite.Values].FeatureData.Rows[0];
		ret.MaximumWorkingHours.Value = (int)values[FeatureSet.CloLite.MaximumWorkingHours];
		ret.InitialPowerLevel.Value = (int)values[FeatureSet.CloLite.InitialPowerLevel];
		ret.Validate();

		return ret;
	}

	public override void ReadEnabled()
	{
		ExecuteReadWriteFunction(() => ((CloScript)Script).ReadEnabled(ReadNode), FeatureSet.CloLite.Enabled);
	}

	public override void ReadConfiguration()
	{
		ExecuteReadWriteFunction(() => ((CloScript)Script).ReadValues(ReadNode), FeatureSet.CloLite.Values);
	}

	public override void WriteEnabled()
	{
		bool enabled = Model.FeatureEnabled;
		ExecuteReadWriteFunction(() => ((CloScript)Script).WriteEnabled(enabled, WriteNode), FeatureSet.CloLite.Enabled);
	}

	public override void WriteConfiguration()
	{
		// The device takes working hours as a count of steps, as for CLO.
		var scenes = new List<CloScene>();
		foreach (CLOScene scene in ModelData.GenerateSchedule().Parameters)
		{
			scenes.Add(new CloScene(scene.WorkingHours.Value / ModelData.StepValue, scene.DimLevel.Value));
		}

		ExecuteReadWriteFunction(() => ((CloScript)Script).WriteValues(scenes, WriteNode), FeatureSet.CloLite.Values);
	}

	public override void HandleFeatureDataReceived(string featureName)
	{
		DataTable returnValues = Script.GetData(featureName);
		if (featureName == FeatureSet.CloLite.Enabled)
		{
			TempModelData.FeatureEnabled = (bool)returnValues.Rows[0][FeatureSet.CloLite.Enabled];
		}
		else if (featureName == FeatureSet.CloLite.Values)
		{
			var schedule = new ContainerParameter<CLOScene>(FeatureCloStrings.Schedule, "");
			foreach (DataRow row in returnValues.Rows)
			{
				var scene = new CLOScene(TempModelData.StepValue, TempModelData.MaximumWorkingHours.Max, TempModelData.InitialPowerLevel.Max);
				scene.WorkingHours.Value = (int)row[FeatureSet.Clo.BurningTime] * TempModelData.StepValue;
				scene.DimLevel.Value = (int)row[FeatureSet.Clo.DimLevel];
				schedule.Parameters.Add(scene);
			}

			TempModelData.SetSchedule(schedule);
		}
	}
}
