/*
 * Moves the CLO HID feature's enabled flag and reset request between the view model, saved feature
 * data and the controller script cast to HidScript. Saved data holds a single enabled item, so the
 * reset value in a loaded model comes from the clone of the current model. A reset is written to
 * the controller only when the model requests one, and reading the enabled flag clears the reset
 * request in TempModel.
 */
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

class CloHidDataHandler: FeatureDataHandlerBase, IFileDataHandler
{
	private CloHidViewModelData ModelData => (CloHidViewModelData)Model;

	private CloHidViewModelData TempModelData => (CloHidViewModelData)TempModel;

	public CloHidDataHandler(CloHidViewModel model) : base(model, FeatureSet.CloHid)
	{
	}

	public bool IsDataValidForSaving()
	{
		return Model.IsValid;
	}

	/// <summary>
	/// The row is added after the item is stored, but it is the same table object, so the saved
	/// data still holds the row.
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

			dataTable.Columns.Add(FeatureSet.CloHid.Enabled, typeof(bool));

			item = new FeatureItemData {ItemName = FeatureSet.CloHid.Enabled, FeatureData = dataTable};
			data.ItemData.Add(item.ItemName, item);

			dataTable.Rows.Add(Model.FeatureEnabled);
		}

		return data;
	}

	/// <summary>
	/// Returns null when the enabled item is missing. Otherwise only the first row's flag is copied
	/// into a validated clone.
	/// </summary>
	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled,
		bool allowLoadingConfiguration)
	{
		if (!data.ItemData.ContainsKey(FeatureSet.CloHid.Enabled))
		{
			// ReSharper disable once PossibleNullReferenceException
			InvokeErrorMessage(
				string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
			return null;
		}

		var ret = (CloHidViewModelData)ModelData.Clone();

		var item = data.ItemData[FeatureSet.CloHid.Enabled];
		ret.FeatureEnabled = (bool)item.FeatureData.Rows[0][FeatureSet.CloHid.Enabled];

		ret.Validate();

		return ret;
	}

	public override void ReadEnabled()
	{
		ExecuteReadWriteFunction(ReadEnabledFromController, FeatureSet.CloHid.Enabled);
	}

	private void ReadEnabledFromController()
	{
		((HidScript) Script).ReadEnabled(ReadNode);
	}

	public override void WriteConfiguration()
	{
		// When Reset is false, the controller receives no write here.
		if (ModelData.Reset.Value)
			ExecuteReadWriteFunction(WriteResetOfCloHidSync, FeatureSet.CloHid.ResetEnabled);
	}

	public override void WriteEnabled()
	{
		ExecuteReadWriteFunction(WriteEnableStatusOfCloHidSync, FeatureSet.CloHid.Enabled);
	}

	/// <summary>
	/// An enabled-flag read also sets the temporary reset request back to false. Other feature
	/// names are ignored.
	/// </summary>
	public override void HandleFeatureDataReceived(string featureName)
	{
		System.Data.DataTable returnValues;
		if (featureName == FeatureSet.CloHid.Enabled)
		{
			returnValues = Script.GetData(featureName);
			TempModelData.FeatureEnabled = (bool)returnValues.Rows[0][FeatureSet.CloHid.Enabled];
			TempModelData.Reset.Value = false;
		}
	}

	private void WriteResetOfCloHidSync()
	{
		((HidScript) Script).WriteReset(ModelData.Reset.Value, WriteNode);
	}

	private void WriteEnableStatusOfCloHidSync()
	{
		((HidScript) Script).WriteEnabled(Model.FeatureEnabled, WriteNode);
	}
}
