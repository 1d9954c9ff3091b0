/*
 * Moves ten integer ComBox settings between the view model, a FeatureData file form and the device
 * script. SetFeatureData checks that all ten item keys are present, clones the current model,
 * copies each value from the first row of its item table when configuration loading is allowed,
 * validates the clone and returns it. GetFeatureData goes the other way and builds one
 * single-column, single-row DataTable per setting, using the same key for the table name, the
 * column name and the item name. ReadConfiguration and WriteConfiguration both go through
 * ExecuteReadWriteFunction under FeatureSet.ComBox.Values. HandleFeatureDataReceived fills
 * TempModel from the script's table, while saving and writing read Model.
 */
using FeatureComBox;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using System.Linq;
using Utility;



internal class ComBoxDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
	public ComBoxDataHandler(ComBoxViewModel viewModel) : base(viewModel, FeatureSet.ComBox)
	{
	}

	/// <summary>
	/// Casts on every access, so a Model of another type throws InvalidCastException here rather
	/// than at construction.
	/// </summary>
	private ComBoxViewModelData localModel => (ComBoxViewModelData) this.Model;

	/// <summary>
	/// Device reads land in TempModel, while GetFeatureData, IsDataValidForSaving and
	/// WriteConfiguration read Model, so received values only reach a file or the device once they
	/// are in Model.
	/// </summary>
	private ComBoxViewModelData localTempModel => (ComBoxViewModelData) this.TempModel;


	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		// Runs before any indexing, so a file missing even one of the ten items is reported and
		// yields null rather than a KeyNotFoundException below.
		if (!DataHasAllKeysNeeded(data))
		{
			string error = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);
			this.InvokeErrorMessage(error);

			return null;
		}	

		// Values are set on the clone, and the clone is what is returned to the caller.
		var modelToSet = (ComBoxViewModelData)this.localModel.Clone();

		// When this is false, the clone keeps the current model's values and is still validated
		// and returned.
		if(allowLoadingConfiguration == true)
           {
			// Each item table must have at least one row, and only row 0 is read. The cell must
			// hold a boxed int, because the direct (int) cast throws InvalidCastException for a
			// long, a string or DBNull.
			modelToSet.DimmingInterface.Value = (int)data.ItemData[FeatureSet.ComBox.DimmingInterface].FeatureData.Rows[0][FeatureSet.ComBox.DimmingInterface];
			modelToSet.PhotocellOnLevel.Value = (int)data.ItemData[FeatureSet.ComBox.PhotocellOnLevel].FeatureData.Rows[0][FeatureSet.ComBox.PhotocellOnLevel];
			modelToSet.IntelligentLuminaire.Value = (int)data.ItemData[FeatureSet.ComBox.IntelligentLuminaire].FeatureData.Rows[0][FeatureSet.ComBox.IntelligentLuminaire];
			modelToSet.PhotocellOffLevel.Value = (int)data.ItemData[FeatureSet.ComBox.PhotocellOffLevel].FeatureData.Rows[0][FeatureSet.ComBox.PhotocellOffLevel];
			modelToSet.LampLifeTime.Value = (int)data.ItemData[FeatureSet.ComBox.LampLifeTime].FeatureData.Rows[0][FeatureSet.ComBox.LampLifeTime];
			modelToSet.LuxLumGain.Value = (int)data.ItemData[FeatureSet.ComBox.LuxLumGain].FeatureData.Rows[0][FeatureSet.ComBox.LuxLumGain];
			modelToSet.NumberOfDrivers.Value = (int)data.ItemData[FeatureSet.ComBox.NumberOfDrivers].FeatureData.Rows[0][FeatureSet.ComBox.NumberOfDrivers];
			modelToSet.NumberOfLamps.Value = (int)data.ItemData[FeatureSet.ComBox.NumberOfLamps].FeatureData.Rows[0][FeatureSet.ComBox.NumberOfLamps];
			modelToSet.LampTechnology.Value = (int)data.ItemData[FeatureSet.ComBox.LampTechnology].FeatureData.Rows[0][FeatureSet.ComBox.LampTechnology];
			modelToSet.Switching.Value = (int)data.ItemData[FeatureSet.ComBox.Switching].FeatureData.Rows[0][FeatureSet.ComBox.Switching];
		}
		// Runs in both branches, so the returned model's IsValid reflects whatever values it now
		// holds.
		modelToSet.Validate();

		return modelToSet;
	}

	public FeatureData GetFeatureData(bool allowSaving)
	{
		// Created before the validity check, so an invalid model still yields a FeatureData
		// carrying the id, extension and version but no items.
		var featureData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);

		if (!this.localModel.IsValid)
		{
               string error = FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid;
               this.InvokeErrorMessage(error);

			return featureData;
		}

		// With allowSaving false, only the header-only featureData from above is returned.
		if(allowSaving == true)
		{
			//Output DataTable
			DataTable IntelligentLuminaireDataTable = new DataTable(FeatureSet.ComBox.IntelligentLuminaire);
			// The column name equals the key that SetFeatureData indexes with:
			// ItemData[key].FeatureData.Rows[0][key]. Renaming one side breaks loading of saved
			// files.
			IntelligentLuminaireDataTable.Columns.Add(FeatureSet.ComBox.IntelligentLuminaire, typeof(int));
			IntelligentLuminaireDataTable.Rows.Add(this.localModel.IntelligentLuminaire.Value);
			FeatureItemData IntelligentLuminaireData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.IntelligentLuminaire,
				FeatureData = IntelligentLuminaireDataTable
			};

			//Output DataTable
			DataTable LampTechnologyDataTable = new DataTable(FeatureSet.ComBox.LampTechnology);
			LampTechnologyDataTable.Columns.Add(FeatureSet.ComBox.LampTechnology, typeof(int));
			LampTechnologyDataTable.Rows.Add(this.localModel.LampTechnology.Value);
			FeatureItemData LampTechnologyData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.LampTechnology,
				FeatureData = LampTechnologyDataTable
			};

			//Output DataTable
			DataTable SwitchingDataTable = new DataTable(FeatureSet.ComBox.Switching);
			SwitchingDataTable.Columns.Add(FeatureSet.ComBox.Switching, typeof(int));
			SwitchingDataTable.Rows.Add(this.localModel.Switching.Value);
			FeatureItemData SwitchingData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.Switching,
				FeatureData = SwitchingDataTable
			};

			//Output DataTable
			DataTable PhotocellOnLevelDataTable = new DataTable(FeatureSet.ComBox.PhotocellOnLevel);
			PhotocellOnLevelDataTable.Columns.Add(FeatureSet.ComBox.PhotocellOnLevel, typeof(int));
			PhotocellOnLevelDataTable.Rows.Add(this.localModel.PhotocellOnLevel.Value);
			FeatureItemData PhotocellOnLevelData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.PhotocellOnLevel,
				FeatureData = PhotocellOnLevelDataTable
			};

			DataTable PhotocellOffLevelDataTable = new DataTable(FeatureSet.ComBox.PhotocellOffLevel);
			PhotocellOffLevelDataTable.Columns.Add(FeatureSet.ComBox.PhotocellOffLevel, typeof(int));
			PhotocellOffLevelDataTable.Rows.Add(this.localModel.PhotocellOffLevel.Value);
			FeatureItemData PhotocellOffLevelData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.PhotocellOffLevel,
				FeatureData = PhotocellOffLevelDataTable
			};

			//Output DataTable
			DataTable LuxLumGainDataTable = new DataTable(FeatureSet.ComBox.LuxLumGain);
			LuxLumGainDataTable.Columns.Add(FeatureSet.ComBox.LuxLumGain, typeof(int));
			LuxLumGainDataTable.Rows.Add(this.localModel.LuxLumGain.Value);
			FeatureItemData LuxLumGainData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.LuxLumGain,
				FeatureData = LuxLumGainDataTable
			};

			//Output DataTable
			DataTable LampLifeTimeDataTable = new DataTable(FeatureSet.ComBox.LampLifeTime);
			LampLifeTimeDataTable.Columns.Add(FeatureSet.ComBox.LampLifeTime, typeof(int));
			LampLifeTimeDataTable.Rows.Add(this.localModel.LampLifeTime.Value);
			FeatureItemData LampLifeTimeData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.LampLifeTime,
				FeatureData = LampLifeTimeDataTable
			};

			//Output DataTable
			DataTable NumberOfLampsDataTable = new DataTable(FeatureSet.ComBox.NumberOfLamps);
			NumberOfLampsDataTable.Columns.Add(FeatureSet.ComBox.NumberOfLamps, typeof(int));
			NumberOfLampsDataTable.Rows.Add(this.localModel.NumberOfLamps.Value);
			FeatureItemData NumberOfLampsData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.NumberOfLamps,
				FeatureData = NumberOfLampsDataTable
			};

			//Output DataTable
			DataTable NumberOfDriversDataTable = new DataTable(FeatureSet.ComBox.NumberOfDrivers);
			NumberOfDriversDataTable.Columns.Add(FeatureSet.ComBox.NumberOfDrivers, typeof(int));
			NumberOfDriversDataTable.Rows.Add(this.localModel.NumberOfDrivers.Value);
			FeatureItemData NumberOfDriversData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.NumberOfDrivers,
				FeatureData = NumberOfDriversDataTable
			};

			//Output DataTable
			DataTable DimmingInterfaceDataTable = new DataTable(FeatureSet.ComBox.DimmingInterface);
			DimmingInterfaceDataTable.Columns.Add(FeatureSet.ComBox.DimmingInterface, typeof(int));
			DimmingInterfaceDataTable.Rows.Add(this.localModel.DimmingInterface.Value);
			FeatureItemData DimmingInterfaceData = new FeatureItemData()
			{
				ItemName = FeatureSet.ComBox.DimmingInterface,
				FeatureData = DimmingInterfaceDataTable
			};

			// Adds exactly the ten keys that DataHasAllKeysNeeded requires, so a file saved here
			// passes that check when it is loaded again.
			featureData.ItemData.Add(DimmingInterfaceData.ItemName, DimmingInterfaceData);
			featureData.ItemData.Add(IntelligentLuminaireData.ItemName, IntelligentLuminaireData);
			featureData.ItemData.Add(LampLifeTimeData.ItemName, LampLifeTimeData);
			featureData.ItemData.Add(LampTechnologyData.ItemName, LampTechnologyData);
			featureData.ItemData.Add(LuxLumGainData.ItemName, LuxLumGainData);
			featureData.ItemData.Add(NumberOfDriversData.ItemName, NumberOfDriversData);
			featureData.ItemData.Add(NumberOfLampsData.ItemName, NumberOfLampsData);
			featureData.ItemData.Add(PhotocellOffLevelData.ItemName, PhotocellOffLevelData);
			featureData.ItemData.Add(PhotocellOnLevelData.ItemName, PhotocellOnLevelData);
			featureData.ItemData.Add(SwitchingData.ItemName, SwitchingData);
		}
		return featureData;
	}

	/// <summary>
	/// This is the same condition GetFeatureData checks before it emits any items.
	/// </summary>
	public bool IsDataValidForSaving()
	{
		return this.Model.IsValid;
	}

	public override void ReadConfiguration()
	{
		// RequestReadValues is passed as the action. The read is requested by clearing the values
		// on ReadNode.
		this.ExecuteReadWriteFunction(this.RequestReadValues, FeatureSet.ComBox.Values);
	}

	public override void WriteConfiguration()
	{
		// The array order must match what ComBoxScriptBase.WriteValues expects by position, so
		// reordering these entries sends values to the wrong settings. The values are captured
		// now, before the deferred action runs.
		var values = new int[]{
			this.localModel.DimmingInterface.Value,
			this.localModel.IntelligentLuminaire.Value,
			this.localModel.LampLifeTime.Value,
			this.localModel.LampTechnology.Value,
			this.localModel.LuxLumGain.Value,
			this.localModel.NumberOfDrivers.Value,
			this.localModel.NumberOfLamps.Value,
			this.localModel.PhotocellOffLevel.Value,
			this.localModel.PhotocellOnLevel.Value,
			this.localModel.Switching.Value

		};
		// Script is cast to ComBoxScriptBase inside the action, so a different script type fails
		// only when the action is executed.
		this.ExecuteReadWriteFunction(() =>
		{
			((ComBoxScriptBase)this.Script).WriteValues(values, this.WriteNode);
		}, FeatureSet.ComBox.Values);
	}

	/// <summary>
	/// Only row 0 of the script's table is read, and the same int-cast requirement as in
	/// SetFeatureData applies to every column.
	/// </summary>
	public override void HandleFeatureDataReceived(string featureName)
	{
		DataTable dataTable = this.Script.GetData(featureName);

		this.localTempModel.DimmingInterface.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.DimmingInterface];
		this.localTempModel.PhotocellOnLevel.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.PhotocellOnLevel];
		this.localTempModel.IntelligentLuminaire.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.IntelligentLuminaire];
		this.localTempModel.PhotocellOffLevel.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.PhotocellOffLevel];
		this.localTempModel.LampLifeTime.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.LampLifeTime];
		this.localTempModel.LuxLumGain.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.LuxLumGain];
		this.localTempModel.NumberOfDrivers.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.NumberOfDrivers];
		this.localTempModel.NumberOfLamps.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.NumberOfLamps];
		this.localTempModel.LampTechnology.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.LampTechnology];
		this.localTempModel.Switching.Value = (int)dataTable.Rows[0][FeatureSet.ComBox.Switching];
	}

	private static bool DataHasAllKeysNeeded(FeatureData data)
	{
		var validKeyList = new string[]
		{
			FeatureSet.ComBox.DimmingInterface,
			FeatureSet.ComBox.IntelligentLuminaire,
			FeatureSet.ComBox.LampLifeTime,
			FeatureSet.ComBox.LampTechnology,
			FeatureSet.ComBox.LuxLumGain,
			FeatureSet.ComBox.NumberOfDrivers,
			FeatureSet.ComBox.NumberOfLamps,
			FeatureSet.ComBox.PhotocellOffLevel,
			FeatureSet.ComBox.PhotocellOnLevel,
			FeatureSet.ComBox.Switching
		};

		// Passes ContainsKey as a method group. All returns true only when each of the ten keys is
		// present, and extra keys in ItemData are ignored.
		return validKeyList.All(data.ItemData.ContainsKey);
	}

	private void RequestReadValues()
	{
		((ComBoxScriptBase)this.Script).ClearValues(this.ReadNode);
	}
}
