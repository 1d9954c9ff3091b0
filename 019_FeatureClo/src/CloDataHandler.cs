/*
 * Moves the CLO feature's enabled flag and its schedule of burning-time and dim-level scenes
 * between the view model, saved feature data and the controller script. Schedule rows are kept as
 * whole steps: GetDataTableFromModel divides working hours by the model's StepValue and
 * SetModelFromDataTable multiplies them back, so both directions share one table layout. Saving
 * and loading use GetFeatureData and SetFeatureData. Controller reads and writes run through
 * ExecuteReadWriteFunction with the script cast to CloScript. Values read from the controller
 * arrive in HandleFeatureDataReceived and fill TempModel, not the live Model.
 */
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

class CloDataHandler: FeatureDataHandlerBase, IFileDataHandler
{
	private CLOViewModelData ModelData => (CLOViewModelData)Model;

	private CLOViewModelData TempModelData => (CLOViewModelData)TempModel;

	public CloDataHandler(CLOViewModel model) : base(model, FeatureSet.Clo)
	{
	}

	public bool IsDataValidForSaving()
	{
		return Model.IsValid;
	}

	/// <summary>
	/// Returns data with no items when the model is invalid, after raising the error message;
	/// otherwise adds one table holding a single enabled row and one table with the schedule rows.
	/// </summary>
	public FeatureData GetFeatureData(bool allowSaving)
	{
		var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
		if (!Model.IsValid)
			// ReSharper disable once PossibleNullReferenceException
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId),
				null);
		else
		{
			var dataTable = new System.Data.DataTable();

			FeatureItemData item;

			dataTable.Columns.Add(FeatureSet.Clo.Enabled, typeof(bool));

			dataTable.Rows.Add(Model.FeatureEnabled);

			var valuesTable = GetDataTableFromModel();

			item = new FeatureItemData {ItemName = FeatureSet.Clo.Enabled, FeatureData = dataTable};
			data.ItemData.Add(item.ItemName, item);

			item = new FeatureItemData {ItemName = FeatureSet.Clo.Values, FeatureData = valuesTable};
			data.ItemData.Add(item.ItemName, item);
		}

		return data;
	}

	/// <summary>
	/// Returns null if either the enabled item or the values item is missing. Otherwise the result
	/// is a validated clone, so the live model is not changed here.
	/// </summary>
	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled,
		bool allowLoadingConfiguration)
	{
		if (!data.ItemData.ContainsKey(FeatureSet.Clo.Enabled) ||
		    !data.ItemData.ContainsKey(FeatureSet.Clo.Values))
		{
			// ReSharper disable once PossibleNullReferenceException
			InvokeErrorMessage(
				string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
			return null;
		}

		var ret = (CLOViewModelData)ModelData.Clone();

		var item = data.ItemData[FeatureSet.Clo.Enabled];
		// Only the first row of the enabled table is read.
		ret.FeatureEnabled = (bool)item.FeatureData.Rows[0][FeatureSet.Clo.Enabled];

		item = data.ItemData[FeatureSet.Clo.Values];
		var dataTable = item.FeatureData;

		SetModelFromDataTable(dataTable, ret);
		ret.Validate();

		return ret;
	}

	public override void ReadConfiguration()
	{
		ExecuteReadWriteFunction(ReadValuesFromController, FeatureSet.Clo.Values);
	}

	private void ReadValuesFromController()
	{
		((CloScript) Script).ReadValues(ReadNode);
	}

	public override void ReadEnabled()
	{
		ExecuteReadWriteFunction(ReadEnabledFromController, FeatureSet.Clo.Enabled);
	}

	private void ReadEnabledFromController()
	{
		((CloScript) Script).ReadEnabled(ReadNode);
	}

	public override void WriteConfiguration()
	{
		var dataTable = GetDataTableFromModel();
		// Scenes are built from the model before the call, and the lambda writes that list.
		var scenes = new System.Collections.Generic.List<CloScene>();
		foreach (System.Data.DataRow dataRow in dataTable.Rows)
		{
			scenes.Add(new CloScene((int)dataRow[FeatureSet.Clo.BurningTime],
				(int)dataRow[FeatureSet.Clo.DimLevel]));
		}

		ExecuteReadWriteFunction(() => { ((CloScript) Script).WriteValues(scenes, WriteNode); }, FeatureSet.Clo.Values);
	}

	public override void WriteEnabled()
	{
		ExecuteReadWriteFunction(WriteEnableStatusOfClo, FeatureSet.Clo.Enabled);
	}

	private void WriteEnableStatusOfClo()
	{
		((CloScript) Script).WriteEnabled(ModelData.FeatureEnabled, WriteNode);
	}

	/// <summary>
	/// Other feature names are ignored.
	/// </summary>
	public override void HandleFeatureDataReceived(string featureName)
	{
		var returnValues = Script.GetData(featureName);
		if (featureName == FeatureSet.Clo.Enabled)
			TempModelData.FeatureEnabled = (bool)returnValues.Rows[0][FeatureSet.Clo.Enabled];
		else if (featureName == FeatureSet.Clo.Values)
			SetModelFromDataTable(returnValues, TempModelData);
	}

	/// <summary>
	/// Example: 4000 working hours with StepValue 1000 gives a BurningTime of 4, and
	/// SetModelFromDataTable turns 4 back into 4000.
	/// </summary>
	System.Data.DataTable GetDataTableFromModel()
	{
		var model = (CLOViewModel)Model;
		var stepValue = model.StepValue;
		// A zero step is rejected here because it would divide by zero.
		if(stepValue == 0) throw new System.InvalidOperationException("Wrong value for stepvalue");
		var ret = new System.Data.DataTable();
		ret.Columns.Add(FeatureSet.Clo.BurningTime, typeof(int));
		ret.Columns.Add(FeatureSet.Clo.DimLevel, typeof(int));

		foreach (var item in model.Schedule.Parameters)
		{
			var row = ret.NewRow();
			row[FeatureSet.Clo.DimLevel] = item.DimLevel.Value;
			row[FeatureSet.Clo.BurningTime] = item.WorkingHours.Value/model.StepValue;
			ret.Rows.Add(row);
		}

		return ret;
	}

	private void SetModelFromDataTable(System.Data.DataTable data, CLOViewModelData model)
	{
		var stepValue = model.StepValue;
		if(stepValue == 0) throw new System.InvalidOperationException("Wrong value for stepvalue");
		// Loaded rows replace the whole schedule rather than being appended to it.
		model.Schedule.Parameters.Clear();
		foreach (System.Data.DataRow item in data.Rows)
		{
			var burningtime = (int)item[FeatureSet.Clo.BurningTime]*model.StepValue;
			var dimLevel = (int) item[FeatureSet.Clo.DimLevel];

			var scene = new CLOScene(model.StepValue, model.MaxBurningHours, model.MaxDimLevel);

			// Each scene's limits are set before its values, with a lower bound of 1 for both
			// hours and dim level.
			scene.WorkingHours.Max = model.MaxBurningHours;
			scene.WorkingHours.Min = 1;

			scene.DimLevel.Max = model.MaxDimLevel;
			scene.DimLevel.Min = 1;

			scene.WorkingHours.Value = burningtime;
			
			scene.DimLevel.Value = dimLevel;

			model.Schedule.Parameters.Add(scene);
		}
	}
}
