/*
 * Moves the coded light injector settings between three places: the view model, a saved
 * FeatureData made of one-row DataTables keyed by item name, and the device-side script of type
 * CodedLightInjectorFeature. GetFeatureData packs the current Model into items. SetFeatureData
 * does the reverse: it converts the data to the model's version first and returns a validated
 * clone instead of changing Model. Reads and writes to the script go item by item through
 * ExecuteReadWriteFunction. Values the script reports arrive in HandleFeatureDataReceived, which
 * stores them in TempModel rather than Model, while writes take their values from Model through
 * small state objects holding the script and this handler.
 */
using FeatureCodedLightInjector;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using Utility;
using FeatureGenerics;
using Utility.Resource;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

internal class CodedLightInjectorHandler : FeatureDataHandlerBase, IFileDataHandler
{
	/// <summary>
	/// Typed view of base.Model; the cast throws InvalidCastException if Model holds another type,
	/// and every member that packs or writes settings goes through it.
	/// </summary>
	private CodedLightInjectorViewModelData ModelData
	{
		get
		{
			return (CodedLightInjectorViewModelData)base.Model;
		}
	}

	/// <summary>
	/// Typed view of base.TempModel, the target of values reported back by the script in
	/// HandleFeatureDataReceived; GetFeatureData and the write paths never touch it.
	/// </summary>
	private CodedLightInjectorViewModelData TempModelData
	{
		get
		{
			return (CodedLightInjectorViewModelData)base.TempModel;
		}
	}

	/// <summary>
	/// All state lives in the base class; this handler adds no fields of its own.
	/// </summary>
	public CodedLightInjectorHandler(FeatureViewModel viewModel)
		: base(viewModel, FeatureSet.CodedLightInjector)
	{
	}

	/// <summary>
	/// Same check GetFeatureData makes before packing, since Model and ModelData are the same
	/// object seen through a cast.
	/// </summary>
	public bool IsDataValidForSaving()
	{
		return Model.IsValid;
	}

	public FeatureData GetFeatureData(bool allowSaving = true)
	{
		// Created before the validity check, so even the failure path returns a FeatureData
		// carrying the feature's id, extension and version, just with no items.
		FeatureData featureData = new FeatureData(base.FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
		if (!ModelData.IsValid)
		{
			// On an invalid model the error is raised with no field names, and the empty
			// FeatureData is still returned rather than null.
			string str = CodedLightInjectorDevice_Resource.InvalidParameters;
			string fieldNames = null;
			InvokeErrorMessage(str, fieldNames);
			return featureData;
		}
		// With allowSaving false the result holds only the header, even for a valid model.
		if (allowSaving)
		{
			// Every item has the same shape: a DataTable named after the item, with one column of
			// the same name and exactly one row, wrapped in a FeatureItemData keyed by that name.
			// SetFeatureData reads Rows[0] by that column name, and each column type here (bool,
			// byte, ushort, string) is the type it unboxes to, so names and types must change on
			// both sides together.
			DataTable dataTable = new DataTable(FeatureSet.CodedLightInjector.UseCrc);
			dataTable.Columns.Add(FeatureSet.CodedLightInjector.UseCrc, typeof(bool));
			dataTable.Rows.Add(ModelData.UseCrc.Value);
			FeatureItemData FeatureItemData = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.UseCrc,
				FeatureData = dataTable
			};
			featureData.ItemData.Add(FeatureItemData.ItemName, FeatureItemData);
			// Reassigning dataTable does not affect the item added above, which still holds the
			// previous table.
			dataTable = new DataTable(FeatureSet.CodedLightInjector.CrcPreloadValue);
			dataTable.Columns.Add(FeatureSet.CodedLightInjector.CrcPreloadValue, typeof(byte));
			dataTable.Rows.Add(ModelData.CrcPreloadValue.Value);
			FeatureItemData = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.CrcPreloadValue,
				FeatureData = dataTable
			};
			featureData.ItemData.Add(FeatureItemData.ItemName, FeatureItemData);
			DataTable dataTable2 = new DataTable(FeatureSet.CodedLightInjector.Imi);
			dataTable2.Columns.Add(FeatureSet.CodedLightInjector.Imi, typeof(byte));
			dataTable2.Rows.Add(ModelData.Imi.Value);
			FeatureItemData featureItemData = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.Imi,
				FeatureData = dataTable2
			};
			featureData.ItemData.Add(featureItemData.ItemName, featureItemData);
			DataTable dataTable3 = new DataTable(FeatureSet.CodedLightInjector.Ipi);
			dataTable3.Columns.Add(FeatureSet.CodedLightInjector.Ipi, typeof(byte));
			dataTable3.Rows.Add(ModelData.Ipi.Value);
			FeatureItemData featureItemData2 = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.Ipi,
				FeatureData = dataTable3
			};
			featureData.ItemData.Add(featureItemData2.ItemName, featureItemData2);
			DataTable dataTable4 = new DataTable(FeatureSet.CodedLightInjector.UseRandomData);
			dataTable4.Columns.Add(FeatureSet.CodedLightInjector.UseRandomData, typeof(bool));
			dataTable4.Rows.Add(ModelData.UseRandomData.Value);
			FeatureItemData featureItemData3 = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.UseRandomData,
				FeatureData = dataTable4
			};
			featureData.ItemData.Add(featureItemData3.ItemName, featureItemData3);
			// Enabled is saved only when the model supports enabling, and SetFeatureData demands
			// it back under the same condition. For example, a file saved with HasEnabled false
			// fails to load into a model with HasEnabled true.
			if (base.Model.HasEnabled)
			{
				DataTable enabledTable = new DataTable(FeatureSet.CodedLightInjector.Enabled);
				enabledTable.Columns.Add(FeatureSet.CodedLightInjector.Enabled, typeof(bool));
				enabledTable.Rows.Add(ModelData.FeatureEnabled);
				FeatureItemData FeatureItemData3 = new FeatureItemData
				{
					ItemName = FeatureSet.CodedLightInjector.Enabled,
					FeatureData = enabledTable
				};
				featureData.ItemData.Add(FeatureItemData3.ItemName, FeatureItemData3);
			}
			DataTable dataTable5 = new DataTable(FeatureSet.CodedLightInjector.SymbolRate);
			// SymbolRate is the only ushort column; the other numeric items are byte.
			dataTable5.Columns.Add(FeatureSet.CodedLightInjector.SymbolRate, typeof(ushort));
			dataTable5.Rows.Add(ModelData.SymbolRate.Value);
			FeatureItemData featureItemData4 = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.SymbolRate,
				FeatureData = dataTable5
			};
			featureData.ItemData.Add(featureItemData4.ItemName, featureItemData4);
			dataTable = new DataTable(FeatureSet.CodedLightInjector.ModulationDepth);
			dataTable.Columns.Add(FeatureSet.CodedLightInjector.ModulationDepth, typeof(byte));
			dataTable.Rows.Add(ModelData.ModulationDepth.Value);
			FeatureItemData featureItemData5 = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.ModulationDepth,
				FeatureData = dataTable
			};
			featureData.ItemData.Add(featureItemData5.ItemName, featureItemData5);
			dataTable = new DataTable(FeatureSet.CodedLightInjector.AbsRel);
			dataTable.Columns.Add(FeatureSet.CodedLightInjector.AbsRel, typeof(byte));
			dataTable.Rows.Add(ModelData.AbsRel.Value);
			FeatureItemData featureItemData6 = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.AbsRel,
				FeatureData = dataTable
			};
			featureData.ItemData.Add(featureItemData6.ItemName, featureItemData6);
			DataTable dataTable6 = new DataTable(FeatureSet.CodedLightInjector.DataLength);
			dataTable6.Columns.Add(FeatureSet.CodedLightInjector.DataLength, typeof(byte));
			dataTable6.Rows.Add(ModelData.DataLength.Value);
			FeatureItemData featureItemData7 = new FeatureItemData
			{
				ItemName = FeatureSet.CodedLightInjector.DataLength,
				FeatureData = dataTable6
			};
			featureData.ItemData.Add(featureItemData7.ItemName, featureItemData7);
			DataTable dataTable7 = new DataTable(FeatureSet.CodedLightInjector.CodedLightData);
			dataTable7.Columns.Add(FeatureSet.CodedLightInjector.CodedLightData, typeof(string));
			dataTable7.Rows.Add(ModelData.CodedLightData.Value);
			FeatureItemData FeatureItemData2 = new FeatureItemData(){
				ItemName = FeatureSet.CodedLightInjector.CodedLightData,
				FeatureData = dataTable7
			};
			featureData.ItemData.Add(FeatureItemData2.ItemName, FeatureItemData2);
		}
		return featureData;
	}

	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled = true, bool allowLoadingConfiguration = true)
	{
		// The model's own version is the target: the loaded data is brought to it, not the other
		// way round.
		int featureVersion = base.Model.FeatureVersion;
		IFeatureConversion mConverter = new CodedLightFeatureConversion();
		// Data the converter cannot bring to that version is rejected with a message naming both
		// the feature id and the data's version.
		if (mConverter.ConversionPossible(data, featureVersion))
		{
			List<string> errors = new List<string>();
			try
			{
				// Any exception from the conversion becomes a load error and a null result; the
				// items are read from data only after this step.
				mConverter.ConvertData(data, featureVersion, errors);
			}
			catch (Exception)
			{
				InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
				return null;
			}
		}
		else
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion), null);
			return null;
		}
		// All ten configuration items must be present, and the enabled item too when the model
		// supports enabling, even when only the enabled flag or only the configuration is loaded.
		// This keeps the dictionary lookups below from throwing on a missing key.
		if (!HasAllItems(data) || (base.Model.HasEnabled && !data.ItemData.ContainsKey(FeatureSet.CodedLightInjector.Enabled)))
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId), null);
			return null;
		}
		// Loading goes into a clone, so Model stays untouched if a cast below throws or the caller
		// discards the result; the clone starts with the current values, so a part not loaded
		// keeps them.
		CodedLightInjectorViewModelData codedLightInjectorViewModelData = (CodedLightInjectorViewModelData)ModelData.Clone();
		// The ContainsKey test matters when HasEnabled is false: the check above did not demand
		// the item then, but a file may still carry it.
		if (allowLoadingEnabled && data.ItemData.ContainsKey(FeatureSet.CodedLightInjector.Enabled))
		{
			FeatureItemData FeatureItemData = data.ItemData[FeatureSet.CodedLightInjector.Enabled];
			codedLightInjectorViewModelData.FeatureEnabled = (bool)FeatureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.Enabled];
		}
		if (allowLoadingConfiguration)
		{
			// Each cast unboxes the cell and needs the exact type GetFeatureData wrote; a cell
			// holding, say, an int where a byte is expected throws InvalidCastException, and an
			// empty table makes Rows[0] throw. Neither is caught here, so both reach the caller.
			FeatureItemData featureItemData = data.ItemData[FeatureSet.CodedLightInjector.UseCrc];
			codedLightInjectorViewModelData.UseCrc.Value = (bool)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.UseCrc];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.CrcPreloadValue];
			codedLightInjectorViewModelData.CrcPreloadValue.Value = (byte)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.CrcPreloadValue];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.Imi];
			codedLightInjectorViewModelData.Imi.Value = (byte)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.Imi];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.Ipi];
			codedLightInjectorViewModelData.Ipi.Value = (byte)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.Ipi];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.UseRandomData];
			codedLightInjectorViewModelData.UseRandomData.Value = (bool)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.UseRandomData];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.SymbolRate];
			codedLightInjectorViewModelData.SymbolRate.Value = (ushort)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.SymbolRate];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.ModulationDepth];
			codedLightInjectorViewModelData.ModulationDepth.Value = (byte)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.ModulationDepth];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.AbsRel];
			codedLightInjectorViewModelData.AbsRel.Value = (byte)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.AbsRel];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.DataLength];
			codedLightInjectorViewModelData.DataLength.Value = (byte)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.DataLength];
			featureItemData = data.ItemData[FeatureSet.CodedLightInjector.CodedLightData];
			codedLightInjectorViewModelData.CodedLightData.Value = (string)featureItemData.FeatureData.Rows[0][FeatureSet.CodedLightInjector.CodedLightData];
		}
		// Validate's outcome is not checked here; the clone is returned either way.
		codedLightInjectorViewModelData.Validate();
		return codedLightInjectorViewModelData;
	}

	public override void ReadEnabled()
	{
		// Only issues the request; the value reaches TempModel through HandleFeatureDataReceived
		// when the script reports the Enabled item.
		ExecuteReadWriteFunction(ReadEnabledValue, FeatureSet.CodedLightInjector.Enabled);
	}

	public override void ReadConfiguration()
	{
		// One request per item, in the same order as the write path; the Crc item is written but
		// never read.
		ExecuteReadWriteFunction(ReadUseCrc, FeatureSet.CodedLightInjector.UseCrc);
		ExecuteReadWriteFunction(ReadCrcPreloadValue, FeatureSet.CodedLightInjector.CrcPreloadValue);
		ExecuteReadWriteFunction(ReadImi, FeatureSet.CodedLightInjector.Imi);
		ExecuteReadWriteFunction(ReadIpi, FeatureSet.CodedLightInjector.Ipi);
		ExecuteReadWriteFunction(ReadUseRandomData, FeatureSet.CodedLightInjector.UseRandomData);
		ExecuteReadWriteFunction(ReadSymbolRate, FeatureSet.CodedLightInjector.SymbolRate);
		ExecuteReadWriteFunction(ReadModulationDepth, FeatureSet.CodedLightInjector.ModulationDepth);
		ExecuteReadWriteFunction(ReadAbsRel, FeatureSet.CodedLightInjector.AbsRel);
		ExecuteReadWriteFunction(ReadDataLength, FeatureSet.CodedLightInjector.DataLength);
		ExecuteReadWriteFunction(ReadCodedLightData, FeatureSet.CodedLightInjector.CodedLightData);
	}

	public override void WriteEnabled()
	{
		// A fresh state object per call captures the script and this handler for the parameterless
		// delegate below.
		EnabledWriteState state = new EnabledWriteState();
		state.Host = this;
		state.script = (CodedLightInjectorFeature)Script;
		// The script is reset before the enabled write only; WriteConfiguration makes no Reset
		// call.
		state.script.Reset();
		ExecuteReadWriteFunction(state.WriteEnabledValue, FeatureSet.CodedLightInjector.Enabled);
	}

	public override void WriteConfiguration()
	{
		// The state's methods read Host.ModelData each time they run, not when the state is built,
		// so they send whatever Model holds at that moment.
		ConfigurationWriteState state = new ConfigurationWriteState();
		state.Host = this;
		state.script = (CodedLightInjectorFeature)Script;
		ExecuteReadWriteFunction(state.WriteUseCrc, FeatureSet.CodedLightInjector.UseCrc);
		ExecuteReadWriteFunction(state.WriteCrcPreloadValue, FeatureSet.CodedLightInjector.CrcPreloadValue);
		ExecuteReadWriteFunction(state.WriteImi, FeatureSet.CodedLightInjector.Imi);
		ExecuteReadWriteFunction(state.WriteIpi, FeatureSet.CodedLightInjector.Ipi);
		ExecuteReadWriteFunction(state.WriteUseRandomData, FeatureSet.CodedLightInjector.UseRandomData);
		ExecuteReadWriteFunction(state.WriteSymbolRate, FeatureSet.CodedLightInjector.SymbolRate);
		ExecuteReadWriteFunction(state.WriteModulationDepth, FeatureSet.CodedLightInjector.ModulationDepth);
		ExecuteReadWriteFunction(state.WriteAbsRel, FeatureSet.CodedLightInjector.AbsRel);
		ExecuteReadWriteFunction(state.WriteDataLength, FeatureSet.CodedLightInjector.DataLength);
		ExecuteReadWriteFunction(state.WriteCodedLightData, FeatureSet.CodedLightInjector.CodedLightData);
		// Crc is requested last, after the ten values, and carries no model value: WriteCrc only
		// calls RequestCrcValueReset.
		ExecuteReadWriteFunction(state.WriteCrc, FeatureSet.CodedLightInjector.Crc);
	}

	public override void HandleFeatureDataReceived(string featureName)
	{
		// GetData runs for every name, before the name is matched against this handler's items.
		// Each branch reads Rows[0], so an empty table throws, and Field<T> throws for a DBNull
		// cell in a bool, byte or ushort column.
		DataTable data = Script.GetData(featureName);
		if (featureName == FeatureSet.CodedLightInjector.Enabled)
		{
			TempModelData.FeatureEnabled = data.Rows[0].Field<bool>(FeatureSet.CodedLightInjector.Enabled);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.UseCrc)
		{
			TempModelData.UseCrc.Value = data.Rows[0].Field<bool>(FeatureSet.CodedLightInjector.UseCrc);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.CrcPreloadValue)
		{
			TempModelData.CrcPreloadValue.Value = data.Rows[0].Field<byte>(FeatureSet.CodedLightInjector.CrcPreloadValue);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.Imi)
		{
			TempModelData.Imi.Value = data.Rows[0].Field<byte>(FeatureSet.CodedLightInjector.Imi);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.Ipi)
		{
			TempModelData.Ipi.Value = data.Rows[0].Field<byte>(FeatureSet.CodedLightInjector.Ipi);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.UseRandomData)
		{
			TempModelData.UseRandomData.Value = data.Rows[0].Field<bool>(FeatureSet.CodedLightInjector.UseRandomData);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.SymbolRate)
		{
			TempModelData.SymbolRate.Value = data.Rows[0].Field<ushort>(FeatureSet.CodedLightInjector.SymbolRate);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.DataLength)
		{
			TempModelData.DataLength.Value = data.Rows[0].Field<byte>(FeatureSet.CodedLightInjector.DataLength);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.CodedLightData)
		{
			TempModelData.CodedLightData.Value = data.Rows[0].Field<string>(FeatureSet.CodedLightInjector.CodedLightData);
			return;
		}
		if (featureName == FeatureSet.CodedLightInjector.ModulationDepth)
		{
			TempModelData.ModulationDepth.Value = data.Rows[0].Field<byte>(FeatureSet.CodedLightInjector.ModulationDepth);
			return;
		}
		// A name that matches no branch, Crc included, leaves TempModel unchanged and raises no
		// message.
		if (featureName == FeatureSet.CodedLightInjector.AbsRel)
		{
			TempModelData.AbsRel.Value = data.Rows[0].Field<byte>(FeatureSet.CodedLightInjector.AbsRel);
		}
	}

	/// <summary>
	/// This is the full set of item names. The enabled item is skipped here and checked by the
	/// caller. Order does not matter, because All only checks each one with ContainsKey.
	/// </summary>
	private static bool HasAllItems(FeatureData data)
	{
		string[] array = new string[11]
		{
			FeatureSet.CodedLightInjector.AbsRel,
			FeatureSet.CodedLightInjector.CodedLightData,
			FeatureSet.CodedLightInjector.CrcPreloadValue,
			FeatureSet.CodedLightInjector.DataLength,
			FeatureSet.CodedLightInjector.Enabled,
			FeatureSet.CodedLightInjector.Imi,
			FeatureSet.CodedLightInjector.Ipi,
			FeatureSet.CodedLightInjector.ModulationDepth,
			FeatureSet.CodedLightInjector.SymbolRate,
			FeatureSet.CodedLightInjector.UseCrc,
			FeatureSet.CodedLightInjector.UseRandomData
		};
		// Example: data holding every item except Enabled passes, because the Enabled entry yields
		// true before ContainsKey runs; data missing only Ipi fails.
		return array.All(name => name == FeatureSet.CodedLightInjector.Enabled || data.ItemData.ContainsKey(name));
	}

	/// <summary>
	/// Each read helper casts Script on every call, so Script must be a CodedLightInjectorFeature
	/// when a read runs, and passes ReadNode to the matching Request…Reset call.
	/// </summary>
	private void ReadEnabledValue()
	{
		((CodedLightInjectorFeature)Script).RequestEnabledReset(ReadNode);
	}

	private void ReadUseCrc()
	{
		((CodedLightInjectorFeature)Script).RequestUseCrcReset(ReadNode);
	}

	private void ReadCrcPreloadValue()
	{
		((CodedLightInjectorFeature)Script).RequestCrcPreloadReset(ReadNode);
	}

	private void ReadImi()
	{
		((CodedLightInjectorFeature)Script).RequestImiReset(ReadNode);
	}

	private void ReadIpi()
	{
		((CodedLightInjectorFeature)Script).RequestIpiReset(ReadNode);
	}

	private void ReadUseRandomData()
	{
		((CodedLightInjectorFeature)Script).RequestUseRandomDataReset(ReadNode);
	}

	private void ReadSymbolRate()
	{
		((CodedLightInjectorFeature)Script).RequestSymbolRateReset(ReadNode);
	}

	private void ReadModulationDepth()
	{
		((CodedLightInjectorFeature)Script).RequestModulationDepthReset(ReadNode);
	}

	private void ReadAbsRel()
	{
		((CodedLightInjectorFeature)Script).RequestAbsRelReset(ReadNode);
	}

	private void ReadDataLength()
	{
		((CodedLightInjectorFeature)Script).RequestDataLengthReset(ReadNode);
	}

	private void ReadCodedLightData()
	{
		((CodedLightInjectorFeature)Script).RequestCodedLightDataReset(ReadNode);
	}

	/// <summary>
	/// Holds the script and this handler so the enabled write can run as a parameterless delegate.
	/// </summary>
	private sealed class EnabledWriteState
	{
		public CodedLightInjectorFeature script;

		public CodedLightInjectorHandler Host;

		/// <summary>
		/// Reads Host.Model.FeatureEnabled when invoked and hands WriteNode to the script with it.
		/// </summary>
		internal void WriteEnabledValue()
		{
			script.RequestEnabledSet(Host.Model.FeatureEnabled, Host.WriteNode);
		}
	}

	/// <summary>
	/// Same role as EnabledWriteState for the configuration items; script is set once per
	/// WriteConfiguration call, so every write of that call goes to the same script instance.
	/// </summary>
	private sealed class ConfigurationWriteState
	{
		public CodedLightInjectorFeature script;

		public CodedLightInjectorHandler Host;

		/// <summary>
		/// UseCrc is the only item sent with an Update request; the other values use Set requests.
		/// </summary>
		internal void WriteUseCrc()
		{
			script.RequestUseCrcUpdate(Host.ModelData.UseCrc.Value, Host.WriteNode);
		}

		internal void WriteCrcPreloadValue()
		{
			script.RequestCrcPreloadSet(Host.ModelData.CrcPreloadValue.Value, Host.WriteNode);
		}

		internal void WriteImi()
		{
			script.RequestImiSet(Host.ModelData.Imi.Value, Host.WriteNode);
		}

		internal void WriteIpi()
		{
			script.RequestIpiSet(Host.ModelData.Ipi.Value, Host.WriteNode);
		}

		internal void WriteUseRandomData()
		{
			script.RequestUseRandomDataSet(Host.ModelData.UseRandomData.Value, Host.WriteNode);
		}

		internal void WriteSymbolRate()
		{
			script.RequestSymbolRateSet(Host.ModelData.SymbolRate.Value, Host.WriteNode);
		}

		internal void WriteModulationDepth()
		{
			script.RequestModulationDepthSet(Host.ModelData.ModulationDepth.Value, Host.WriteNode);
		}

		internal void WriteAbsRel()
		{
			script.RequestAbsRelSet(Host.ModelData.AbsRel.Value, Host.WriteNode);
		}

		internal void WriteDataLength()
		{
			script.RequestDataLengthSet(Host.ModelData.DataLength.Value, Host.WriteNode);
		}

		internal void WriteCodedLightData()
		{
			script.RequestCodedLightDataSet(Host.ModelData.CodedLightData.Value, Host.WriteNode);
		}

		/// <summary>
		/// The only configuration write that uses a Reset request and sends nothing from the model.
		/// </summary>
		internal void WriteCrc()
		{
			script.RequestCrcValueReset(Host.WriteNode);
		}
	}
}
