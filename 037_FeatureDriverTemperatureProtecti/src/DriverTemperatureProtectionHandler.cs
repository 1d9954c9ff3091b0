/*
 * Moves the driver temperature protection settings between a loaded file's FeatureData, the
 * feature view model and the device script. SetFeatureData checks a file's items against the
 * model's HasEnabled and HasShutdown flags, then fills a clone of the model and returns it.
 * GetFeatureData builds one single-row table per value for saving. The read and write methods hand
 * script calls to ExecuteReadWriteFunction, and HandleFeatureDataReceived copies the values the
 * script holds under the Values name into TempModel. The Model and TempModel casts require the
 * base class to hold DriverTemperatureProtectionViewModelData instances.
 */
using System.Collections.Generic;
using System.Data;
using FeatureDriverTemperatureProtection;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Wertet die Eingabedaten der Datei aus
/// </summary>
internal class DriverTemperatureProtectionHandler : FeatureDataHandlerBase, IFileDataHandler
{
	/// <summary>
	/// Passes the view model and the DriverTemperatureProtection feature set to the base class; the
	/// handler keeps no state of its own.
	/// </summary>
	public DriverTemperatureProtectionHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.DriverTemperatureProtection)
	{
	}

	/// <summary>
	/// Typed view of the base Model; the cast throws InvalidCastException if the model is of
	/// another type. SetFeatureData clones it, and GetFeatureData and the write methods read from
	/// it.
	/// </summary>
	private DriverTemperatureProtectionViewModelData DriverTemperatureProtectionViewModelData => (DriverTemperatureProtectionViewModelData)Model;

	/// <summary>
	/// Hides base.TempModel with a typed cast; HandleFeatureDataReceived writes incoming script
	/// values here rather than into Model.
	/// </summary>
	private DriverTemperatureProtectionViewModelData TempModel => (DriverTemperatureProtectionViewModelData)base.TempModel;

	#region IFileDataHandler-Members

	/// <summary>
	/// Überprüft ob die Daten der FeatureDataView gültig sind.
	/// </summary>
	/// <returns>gibt true wenn die Daten in der FeatureDataView gültig sind</returns>
	public bool IsDataValidForSaving() => Model.IsValid;

	/// <summary>
	/// fügt die geladenen Daten in die DriverTemperatureProtectionViewModelData ein
	/// </summary>
	/// <param name="data">die in der Datei geladenen Daten</param>
	/// <param name="allowLoadingEnabled">gibt an ob das Laden des Enabled erlaubt ist</param>
	/// <param name="allowLoadingConfiguration">gibt an ob die Konfiguration geladen werden soll</param>
	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		// StartDim, StopDim and DimLevel must be present in every file. Enabled and ShutDown are
		// optional and are checked against the model's flags below.
		if (IsDataIncomplete(data))
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
			return null;
		}

		// Works on a clone, so the current Model stays unchanged when loading fails or the caller
		// discards the result; the flags checked next come from this clone.
		DriverTemperatureProtectionViewModelData driverTemperatureProtectionViewModelData = (DriverTemperatureProtectionViewModelData) DriverTemperatureProtectionViewModelData.Clone();

		// An Enabled item must be present exactly when the model has an enabled switch; e.g.
		// HasEnabled false with a file containing Enabled yields null.
		if (HasEnabledMismatch(data, driverTemperatureProtectionViewModelData))
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
			return null;
		}

		// Same rule for ShutDown against HasShutdown, so the optional ShutDown read below never
		// looks up a missing key.
		if (HasShutdownMismatch(data, driverTemperatureProtectionViewModelData))
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
			return null;
		}

		if (allowLoadingEnabled)
		{
			if (driverTemperatureProtectionViewModelData.HasEnabled)
			{
				// Each item holds a one-row table whose column has the item's name, which is the
				// layout GetFeatureData writes.
				var feature = data.ItemData[FeatureSet.DriverTemperatureProtection.Enabled];
				// The cell is unboxed directly, so it must hold a bool; any other stored type
				// throws InvalidCastException.
				driverTemperatureProtectionViewModelData.FeatureEnabled = (bool)feature.FeatureData.Rows[0][FeatureSet.DriverTemperatureProtection.Enabled];
			}
		}

		if (allowLoadingConfiguration)
		{
			// The four values are set between SuspendEvents and ResumeEvents; Validate then runs
			// once over the complete set.
			driverTemperatureProtectionViewModelData.SuspendEvents();

			FeatureItemData itemData = data.ItemData[FeatureSet.DriverTemperatureProtection.StartDim];
			// The byte casts unbox, so these cells must hold byte values, as GetFeatureData stores
			// them.
			driverTemperatureProtectionViewModelData.StartDim.Value = (byte)itemData.FeatureData.Rows[0][FeatureSet.DriverTemperatureProtection.StartDim];

			itemData = data.ItemData[FeatureSet.DriverTemperatureProtection.StopDim];
			driverTemperatureProtectionViewModelData.StopDim.Value = (byte)itemData.FeatureData.Rows[0][FeatureSet.DriverTemperatureProtection.StopDim];

			if (driverTemperatureProtectionViewModelData.HasShutdown)
			{
				itemData = data.ItemData[FeatureSet.DriverTemperatureProtection.ShutDown];
				driverTemperatureProtectionViewModelData.ShutDown.Value = (byte)itemData.FeatureData.Rows[0][FeatureSet.DriverTemperatureProtection.ShutDown];
			}

			itemData = data.ItemData[FeatureSet.DriverTemperatureProtection.DimLevel];
			driverTemperatureProtectionViewModelData.DimLevel.Value = (byte)itemData.FeatureData.Rows[0][FeatureSet.DriverTemperatureProtection.DimLevel];

			driverTemperatureProtectionViewModelData.ResumeEvents();
		}

		// Validate runs even when neither flag allowed loading, so every returned clone carries a
		// fresh validation state.
		driverTemperatureProtectionViewModelData.Validate();

		return driverTemperatureProtectionViewModelData;
	}

	/// <summary>
	/// Gibt die Daten als FeatureData zurück
	/// </summary>
	/// <returns>die Feature Data</returns>
	public FeatureData GetFeatureData(bool allowSaving)
	{
		// The header with id, extension and version is created first. An invalid model, or
		// allowSaving false, therefore still returns a FeatureData, just with no items.
		var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

		if (!DriverTemperatureProtectionViewModelData.IsValid)
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
			return featureData;
		}

		if (allowSaving)
		{
			// Example: with HasEnabled true and HasShutdown false, the result holds four items:
			// Enabled, StartDim, StopDim and DimLevel.
			if (Model.HasEnabled)
			{
				// The table name, column name and item key are the same constant, which is the
				// layout SetFeatureData reads back.
				var table = new DataTable(FeatureSet.DriverTemperatureProtection.Enabled);
				table.Columns.Add(FeatureSet.DriverTemperatureProtection.Enabled, typeof(bool));
				table.Rows.Add(DriverTemperatureProtectionViewModelData.FeatureEnabled);

				var itemData = new FeatureItemData{ItemName = FeatureSet.DriverTemperatureProtection.Enabled, FeatureData = table};  
				featureData.ItemData.Add(itemData.ItemName, itemData);
			}

			DataTable dataTable = new DataTable(FeatureSet.DriverTemperatureProtection.StartDim);
			dataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.StartDim, typeof(byte));
			dataTable.Rows.Add(DriverTemperatureProtectionViewModelData.StartDim.Value);

			FeatureItemData featureItemData = new FeatureItemData { ItemName = FeatureSet.DriverTemperatureProtection.StartDim, FeatureData = dataTable };
			featureData.ItemData.Add(featureItemData.ItemName, featureItemData);

			dataTable = new DataTable(FeatureSet.DriverTemperatureProtection.StopDim);
			dataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.StopDim, typeof(byte));
			dataTable.Rows.Add(DriverTemperatureProtectionViewModelData.StopDim.Value);

			featureItemData = new FeatureItemData { ItemName = FeatureSet.DriverTemperatureProtection.StopDim, FeatureData = dataTable };
			featureData.ItemData.Add(featureItemData.ItemName, featureItemData);

			if (DriverTemperatureProtectionViewModelData.HasShutdown)
			{
				dataTable = new DataTable(FeatureSet.DriverTemperatureProtection.ShutDown);
				dataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.ShutDown, typeof(byte));
				dataTable.Rows.Add(DriverTemperatureProtectionViewModelData.ShutDown.Value);

				featureItemData = new FeatureItemData { ItemName = FeatureSet.DriverTemperatureProtection.ShutDown, FeatureData = dataTable };
				featureData.ItemData.Add(featureItemData.ItemName, featureItemData);
			}

			dataTable = new DataTable(FeatureSet.DriverTemperatureProtection.DimLevel);
			dataTable.Columns.Add(FeatureSet.DriverTemperatureProtection.DimLevel, typeof(byte));
			dataTable.Rows.Add(DriverTemperatureProtectionViewModelData.DimLevel.Value);

			featureItemData = new FeatureItemData { ItemName = FeatureSet.DriverTemperatureProtection.DimLevel, FeatureData = dataTable };
			featureData.ItemData.Add(featureItemData.ItemName, featureItemData);
		}

		return featureData;
	}
	#endregion

	///<inheritdoc />
	public override void HandleFeatureDataReceived(string featureName)
	{
		// Only the Values name is handled here; any other name leaves TempModel unchanged.
		if (featureName == FeatureSet.DriverTemperatureProtection.Values)
		{
			if (TempModel.HasEnabled)
			{
				// Enabled is fetched only when the model has the switch.
				var dataTable = Script.GetData(FeatureSet.DriverTemperatureProtection.Enabled);
				TempModel.FeatureEnabled = dataTable.Rows[0].Field<bool>(FeatureSet.DriverTemperatureProtection.Enabled);
			}

			// Field<T> requires the cell type to match byte; each table is read at row 0 only.
			DataTable data = Script.GetData(FeatureSet.DriverTemperatureProtection.StartDim);
			TempModel.StartDim.Value = data.Rows[0].Field<byte>(FeatureSet.DriverTemperatureProtection.StartDim);

			data = Script.GetData(FeatureSet.DriverTemperatureProtection.StopDim);
			TempModel.StopDim.Value = data.Rows[0].Field<byte>(FeatureSet.DriverTemperatureProtection.StopDim);

			// ShutDown is read regardless of HasShutdown, so the script must supply a ShutDown
			// table whenever Values arrive.
			data = Script.GetData(FeatureSet.DriverTemperatureProtection.ShutDown);
			TempModel.ShutDown.Value = data.Rows[0].Field<byte>(FeatureSet.DriverTemperatureProtection.ShutDown);

			data = Script.GetData(FeatureSet.DriverTemperatureProtection.DimLevel);
			TempModel.DimLevel.Value = data.Rows[0].Field<byte>(FeatureSet.DriverTemperatureProtection.DimLevel);
		}
	}

	/// <inheritdoc />
	public override void ReadEnabled()
	{
		// Models without an enabled switch skip the script call entirely.
		if (Model.HasEnabled)
		{
			// Script is cast to PrimaryTemperatureProtectionLayer and assigned to a
			// DriverTemperatureProtectionScript variable, which the lambda captures for
			// ExecuteReadWriteFunction.
			DriverTemperatureProtectionScript driverTemperatureProtectionScript = (PrimaryTemperatureProtectionLayer)Script;
			ExecuteReadWriteFunction(() => driverTemperatureProtectionScript.ResetEnabled(ReadNode), FeatureSet.DriverTemperatureProtection.Enabled);
		}
	}

	/// <inheritdoc />
	public override void WriteEnabled()
	{
		if (Model.HasEnabled)
		{
			DriverTemperatureProtectionScript driverTemperatureProtectionScript = (PrimaryTemperatureProtectionLayer)Script;
			// Model.FeatureEnabled is read when the lambda runs, not when WriteEnabled is called.
			ExecuteReadWriteFunction(() => driverTemperatureProtectionScript.SetEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.DriverTemperatureProtection.Enabled);
		}
	}

	/// <inheritdoc />
	public override void ReadConfiguration()
	{
		DriverTemperatureProtectionScript script = (PrimaryTemperatureProtectionLayer)Script;
		// Uses the Values name, the same one HandleFeatureDataReceived reacts to.
		ExecuteReadWriteFunction(() => script.ResetParameters(ReadNode), FeatureSet.DriverTemperatureProtection.Values);
	}

	/// <inheritdoc />
	public override void WriteConfiguration()
	{
		// All four values are sent, including ShutDown regardless of HasShutdown. They are copied
		// into the dictionary now, before ExecuteReadWriteFunction runs the lambda.
		var values = new Dictionary<string, byte>
		{
			{ FeatureSet.DriverTemperatureProtection.StartDim, DriverTemperatureProtectionViewModelData.StartDim.Value},
			{ FeatureSet.DriverTemperatureProtection.StopDim, DriverTemperatureProtectionViewModelData.StopDim.Value},
			{ FeatureSet.DriverTemperatureProtection.ShutDown, DriverTemperatureProtectionViewModelData.ShutDown.Value},
			{ FeatureSet.DriverTemperatureProtection.DimLevel, DriverTemperatureProtectionViewModelData.DimLevel.Value},
		};

		DriverTemperatureProtectionScript script = (PrimaryTemperatureProtectionLayer)Script;
		ExecuteReadWriteFunction(() => script.UpdateValues(values, WriteNode), FeatureSet.DriverTemperatureProtection.Values);
	}

	private static bool IsDataIncomplete(FeatureData data) => !data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.StartDim) || !data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.StopDim) || !data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.DimLevel);

	/// <summary>
	/// Returns true and raises an error message when the presence of an Enabled item disagrees with
	/// HasEnabled; both flag values are checked, and only one branch can apply.
	/// </summary>
	private bool HasEnabledMismatch(FeatureData data, DriverTemperatureProtectionViewModelData tempModel)
	{
		if (tempModel.HasEnabled)
		{
			if (!data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.Enabled))
			{
				InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
				return true;
			}
		}

		if (!tempModel.HasEnabled)
		{
			if (data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.Enabled))
			{
				InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same check as HasEnabledMismatch for ShutDown against HasShutdown; e.g. HasShutdown true
	/// with no ShutDown item returns true.
	/// </summary>
	private bool HasShutdownMismatch(FeatureData data, DriverTemperatureProtectionViewModelData tempModel)
	{
		if (tempModel.HasShutdown)
		{
			if (!data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.ShutDown))
			{
				InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
				return true;
			}
		}

		if (!tempModel.HasShutdown)
		{
			if (data.ItemData.ContainsKey(FeatureSet.DriverTemperatureProtection.ShutDown))
			{
				InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
				return true;
			}
		}

		return false;
	}
}
