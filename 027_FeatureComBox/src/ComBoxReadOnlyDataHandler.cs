/*
 * Handles read-only device information. ReadConfiguration queues a device-info read on ReadNode,
 * and HandleFeatureDataReceived copies five string fields from row 0 of the received table into
 * TempModel. The file methods carry no values: SetFeatureData returns a clone of the current
 * model, and GetFeatureData returns only the feature header, raising an error message first when
 * the model is invalid.
 */
using FeatureComBox;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using Utility;



internal class ComBoxReadOnlyDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
	internal ComBoxReadOnlyDataHandler(ComBoxReadOnlyViewModel viewModel) : base(viewModel, FeatureSet.ComBoxReadOnly)
	{
	}

	private ComBoxReadOnlyViewModelData localTempModel => (ComBoxReadOnlyViewModelData) this.TempModel;
	private ComBoxReadOnlyViewModelData localModel => (ComBoxReadOnlyViewModelData) this.Model;


	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		// Neither data nor the flags are read, so loading a file leaves these fields as they are
		// in the current model.
		var modelToSet = (ComBoxReadOnlyViewModelData)this.localModel.Clone();

		return modelToSet;
	}

	public FeatureData GetFeatureData(bool allowSaving)
	{
		var featureData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);

		if (!this.localModel.IsValid)
		{
			// The FeatureId is formatted into the message. Both the valid and the invalid path
			// return the same header-only featureData.
			string error = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid,
				this.FeatureId);

			this.InvokeErrorMessage(error);

			return featureData;
		}

		return featureData;
	}

	public bool IsDataValidForSaving()
	{
		return this.Model.IsValid;
	}

	public override void ReadConfiguration()
	{
		// The cast runs immediately, so a Script that is not a DeviceInfoScriptBase throws when
		// ReadConfiguration is called, not inside the action.
		var comBoxReadOnlyScript = (DeviceInfoScriptBase)this.Script;
		this.ExecuteReadWriteFunction(() =>
			{
                   comBoxReadOnlyScript.QueueDeviceInfoRead(this.ReadNode);
			}, FeatureSet.ComBoxReadOnly.DeviceInfo);
	}

	public override void HandleFeatureDataReceived(string featureName)
	{
		DataTable dataTable = this.Script.GetData(featureName);

		// Each cell must be a string, because the direct cast throws on DBNull or any other type.
		this.localTempModel.SwVersion.Value = (string)dataTable.Rows[0][FeatureSet.ComBoxReadOnly.SwVersion];
		this.localTempModel.CtcId.Value = (string)dataTable.Rows[0][FeatureSet.ComBoxReadOnly.CtcId];
		this.localTempModel.CommercialDesignationLlc.Value = (string)dataTable.Rows[0][FeatureSet.ComBoxReadOnly.CommercialDesignationLlc];
		this.localTempModel.CommercialDesignation10Nc.Value = (string)dataTable.Rows[0][FeatureSet.ComBoxReadOnly.CommercialDesignation10Nc];
		this.localTempModel.ModemHwSwVersion.Value = (string)dataTable.Rows[0][FeatureSet.ComBoxReadOnly.ModemHwSwVersion];
	}
}
