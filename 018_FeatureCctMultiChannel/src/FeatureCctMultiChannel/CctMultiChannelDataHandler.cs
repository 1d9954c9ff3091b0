/*
 * Moves the multi-channel CCT settings between three forms: the view model, named data tables used
 * for saved feature data, and a byte payload handed to the feature script. GetFeatureData builds
 * three tables (default values, curve count, curve records), and SetFeatureData requires the same
 * three items before it runs a curve converter and fills a clone of the current model.
 * ReadConfiguration and WriteConfiguration both run under the Values name.
 * HandleFeatureDataReceived answers only to that name and fills TempModel from the script's
 * tables. Writing packs the current Model into bytes through GetConfigurationData.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using Utility;

namespace FeatureCctMultiChannel
{
	public class CctMultiChannelDataHandler : FeatureDataHandlerBase, IFileDataHandler
	{
		/// <summary>
		/// Splits 16-bit values into a high and low byte, high first: for 2700, 2700 &gt;&gt; 8
		/// gives 10 and 2700 &amp; 255 gives 140.
		/// </summary>
		private const int FIRST_BYTE_SHIFT = 8;
		public CctMultiChannelDataHandler(FeatureGenerics.ViewModel.FeatureViewModel viewModel) : base(viewModel, FeatureSet.CctMultiChannel)
		{
		}
		/// <summary>
		/// Typed view of the base Model, the data that saving and writing read from.
		/// </summary>
		private CctMultiChannelViewModelData ViewModelData
		{
			get
			{
				return (CctMultiChannelViewModelData)this.Model;
			}
		}
		/// <summary>
		/// Typed view of TempModel, which received script data is written into instead of Model.
		/// </summary>
		private CctMultiChannelViewModelData TempViewModelData
		{
			get
			{
				return (CctMultiChannelViewModelData)base.TempModel;
			}
		}
		public bool IsDataValidForSaving()
		{
			return base.Model.IsValid;
		}
		/// <summary>
		/// Returns a FeatureData with no items when the model is invalid (after reporting an error)
		/// or when allowSaving is false, so callers get an empty container rather than null.
		/// </summary>
		public FeatureData GetFeatureData(bool allowSaving)
		{
			FeatureData featureData = new FeatureData(FeatureSet.CctMultiChannel.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
			if (!this.ViewModelData.IsValid)
			{
				string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
				string contextMessage = null;
				base.InvokeErrorMessage(message, contextMessage);
				return featureData;
			}
			if (allowSaving)
			{
				DataTable dataTable = new DataTable(FeatureSet.CctMultiChannel.DefaultValues);
				dataTable.Columns.Add(FeatureSet.CctMultiChannel.MinCctValue, typeof(int));
				dataTable.Columns.Add(FeatureSet.CctMultiChannel.MaxCctValue, typeof(int));
				dataTable.Columns.Add(FeatureSet.CctMultiChannel.CctValue, typeof(int));
				dataTable.Columns.Add(FeatureSet.CctMultiChannel.WarmEfficacy, typeof(byte));
				dataTable.Columns.Add(FeatureSet.CctMultiChannel.ColdEfficacy, typeof(byte));
				dataTable.Rows.Add(new object[]
				{
					this.ViewModelData.MinCctValue.Value,
					this.ViewModelData.MaxCctValue.Value,
					this.ViewModelData.CctValue.Value,
					this.ViewModelData.WarmEfficacy.Value,
					this.ViewModelData.ColdEfficacy.Value
				});
				FeatureItemData defaultValuesItem = new FeatureItemData
				{
					ItemName = FeatureSet.CctMultiChannel.DefaultValues,
					FeatureData = dataTable
				};
				featureData.ItemData.Add(defaultValuesItem.ItemName, defaultValuesItem);
				DataTable numberOfCurvesTable = new DataTable(FeatureSet.CctMultiChannel.NumberOfCctCurves);
				numberOfCurvesTable.Columns.Add(FeatureSet.CctMultiChannel.NumberOfCctCurves, typeof(int));
				numberOfCurvesTable.Rows.Add(new object[]
				{
					this.ViewModelData.NumberOfActiveCurves.Value
				});
				FeatureItemData numberOfCurvesItem = new FeatureItemData
				{
					ItemName = FeatureSet.CctMultiChannel.NumberOfCctCurves,
					FeatureData = numberOfCurvesTable
				};
				featureData.ItemData.Add(numberOfCurvesItem.ItemName, numberOfCurvesItem);
				DataTable curvesRecords = new DataTable(FeatureSet.CctMultiChannel.CurveRecords);
				curvesRecords.Columns.Add(FeatureSet.CctMultiChannel.CurveValue, typeof(int));
				curvesRecords.Columns.Add(FeatureSet.CctMultiChannel.WarmPercentage, typeof(byte));
				curvesRecords.Columns.Add(FeatureSet.CctMultiChannel.ColdPercentage, typeof(byte));
				// Every curve parameter is stored here, not just the first NumberOfActiveCurves,
				// so saved data keeps the full list while the byte payload keeps only the active
				// ones.
				this.ViewModelData.CctCurves.Parameters.ForEach(x =>
				{
					curvesRecords.Rows.Add(new object[] { x.CctCurveValueParameter.Value, x.WarmPercentageParameter.Value, x.ColdPercentageParameter.Value });
				});
				FeatureItemData curveRecordsItem = new FeatureItemData
				{
					ItemName = FeatureSet.CctMultiChannel.CurveRecords,
					FeatureData = curvesRecords
				};
				featureData.ItemData.Add(curveRecordsItem.ItemName, curveRecordsItem);
			}
			return featureData;
		}

		public override void ReadConfiguration()
		{
			base.ExecuteReadWriteFunction(new Action(this.ReadConfigurationValues), FeatureSet.CctMultiChannel.Values);
		}

		public override void WriteConfiguration()
		{
			base.ExecuteReadWriteFunction(new Action(this.WriteConfigurationValues), FeatureSet.CctMultiChannel.Values);
		}

		/// <summary>
		/// Expects each table to have at least one row, because Rows[0] is read without a check.
		/// </summary>
		public override void HandleFeatureDataReceived(string featureName)
		{
			if (featureName == FeatureSet.CctMultiChannel.Values)
			{
				DataTable data = base.Script.GetData(FeatureSet.CctMultiChannel.DefaultValues);
				this.TempViewModelData.MinCctValue.Value = data.Rows[0].Field<int>(FeatureSet.CctMultiChannel.MinCctValue);
				this.TempViewModelData.MaxCctValue.Value = data.Rows[0].Field<int>(FeatureSet.CctMultiChannel.MaxCctValue);
				this.TempViewModelData.CctValue.Value = data.Rows[0].Field<int>(FeatureSet.CctMultiChannel.CctValue);
				this.TempViewModelData.WarmEfficacy.Value = data.Rows[0].Field<byte>(FeatureSet.CctMultiChannel.WarmEfficacy);
				this.TempViewModelData.ColdEfficacy.Value = data.Rows[0].Field<byte>(FeatureSet.CctMultiChannel.ColdEfficacy);
				DataTable numberOfCurvesTable = base.Script.GetData(FeatureSet.CctMultiChannel.NumberOfCctCurves);
				this.TempViewModelData.NumberOfActiveCurves.Value = numberOfCurvesTable.Rows[0].Field<int>(FeatureSet.CctMultiChannel.NumberOfCctCurves);
				DataTable curveRecordsTable = base.Script.GetData(FeatureSet.CctMultiChannel.CurveRecords);
				// Row i fills curve parameter i, so the table must not have more rows than there
				// are curve parameters; fewer rows leave the remaining parameters unchanged.
				for (int i = 0; i < curveRecordsTable.Rows.Count; i++)
				{
					// Columns are taken by position in the order GetFeatureData adds them: curve
					// value, warm percentage, cold percentage.
					this.TempViewModelData.CctCurves.Parameters[i].CctCurveValueParameter.Value = (int)curveRecordsTable.Rows[i][0];
					this.TempViewModelData.CctCurves.Parameters[i].WarmPercentageParameter.Value = (byte)curveRecordsTable.Rows[i][1];
					this.TempViewModelData.CctCurves.Parameters[i].ColdPercentageParameter.Value = (byte)curveRecordsTable.Rows[i][2];
				}
			}
		}
		/// <summary>
		/// Returns null after reporting an error on any failure; on success the returned model is a
		/// separate clone, so Model itself is not changed here.
		/// </summary>
		public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
		{
			if (!data.ItemData.ContainsKey(FeatureSet.CctMultiChannel.DefaultValues) || !data.ItemData.ContainsKey(FeatureSet.CctMultiChannel.NumberOfCctCurves) || !data.ItemData.ContainsKey(FeatureSet.CctMultiChannel.CurveRecords))
			{
				string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);
				string contextMessage = null;
				base.InvokeErrorMessage(message, contextMessage);
				return null;
			}
			CctMultiChannelViewModelData cctMultiChannelViewModelData = (CctMultiChannelViewModelData)this.ViewModelData.Clone();
			FeatureItemData numberOfCurvesItem = data.ItemData[FeatureSet.CctMultiChannel.NumberOfCctCurves];
			// A stored curve count above the Max of NumberOfActiveCurves is rejected before any
			// value is loaded, so an oversized count never reaches the clone.
			int maximumNumberOfCurves = (int)numberOfCurvesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.NumberOfCctCurves];
			if (maximumNumberOfCurves > cctMultiChannelViewModelData.NumberOfActiveCurves.Max)
			{
				base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
				return null;
			}

			// The target version is that of the current model; the converter decides whether data
			// of its stored version can be brought to it.
			var version = Model.FeatureVersion;

			IFeatureConversion converterHandler = new CurveConverter();
			if (converterHandler.ConversionPossible(data, version))
			{
				List<string> log = new List<string>();
				// An exception during conversion is reported as invalid loaded data, while a
				// conversion that is not possible at all is reported as an unsupported version.
				try
				{
					converterHandler.ConvertData(data, version, log);
				}
				catch (Exception)
				{
					InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
					return null;
				}
			}
			else
			{
				InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_UnsupportedDataVersion, FeatureId, data.FeatureVersion), null);
				return null;
			}

			// When false, the clone keeps the current model's values and is only validated and
			// returned.
			if (allowLoadingConfiguration)
			{
				FeatureItemData defaultValuesItem = data.ItemData[FeatureSet.CctMultiChannel.DefaultValues];
				cctMultiChannelViewModelData.MinCctValue.Value = (int)defaultValuesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.MinCctValue];
				cctMultiChannelViewModelData.MaxCctValue.Value = (int)defaultValuesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.MaxCctValue];
				cctMultiChannelViewModelData.CctValue.Value = (int)defaultValuesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.CctValue];
				cctMultiChannelViewModelData.WarmEfficacy.Value = (byte)defaultValuesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.WarmEfficacy];
				cctMultiChannelViewModelData.ColdEfficacy.Value = (byte)defaultValuesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.ColdEfficacy];
				cctMultiChannelViewModelData.NumberOfActiveCurves.Value = (int)numberOfCurvesItem.FeatureData.Rows[0][FeatureSet.CctMultiChannel.NumberOfCctCurves];
				FeatureItemData curveRecordsItem = data.ItemData[FeatureSet.CctMultiChannel.CurveRecords];
				// LoadCurves returns a new container that is copied in, so the current model's
				// curves are untouched if reading a row fails.
				cctMultiChannelViewModelData.CctCurves.Copy(this.LoadCurves(curveRecordsItem.FeatureData));
			}

			// Validation runs in both branches, so the caller gets the validity state on the
			// returned model.
			cctMultiChannelViewModelData.Validate();

			return cctMultiChannelViewModelData;
		}

		/// <summary>
		/// The loop follows the parameter count of the clone, not the row count, so the table needs
		/// at least that many rows. Convert.ToByte accepts numeric values of other types in the
		/// percentage columns but throws for anything above 255, while the (int) cast needs a boxed
		/// int.
		/// </summary>
		private ContainerParameter<CctCurves> LoadCurves(DataTable data)
		{
			ContainerParameter<CctCurves> containerParameter = (ContainerParameter<CctCurves>)this.ViewModelData.CctCurves.Clone();
			for (int i = 0; i < containerParameter.Parameters.Count; i++)
			{
				containerParameter.Parameters[i].CctCurveValueParameter.Value = (int)data.Rows[i][0];
				containerParameter.Parameters[i].WarmPercentageParameter.Value = Convert.ToByte(data.Rows[i][1]);
				containerParameter.Parameters[i].ColdPercentageParameter.Value = Convert.ToByte(data.Rows[i][2]);
			}
			return containerParameter;
		}

		private byte[] GetConfigurationData(CctMultiChannelViewModelData model)
		{
			// Layout is nine header bytes plus four per active curve; with 3 active curves the
			// array is 9 + 3 * 4 = 21 bytes.
			byte[] array = new byte[9 + model.NumberOfActiveCurves.Value * 4];
			// Each 16-bit value is stored high byte first; bits above 16 are dropped by the & 255
			// masks.
			array[0] = (byte)(model.MinCctValue.Value >> FIRST_BYTE_SHIFT & 255);
			array[1] = (byte)(model.MinCctValue.Value & 255);
			array[2] = (byte)(model.MaxCctValue.Value >> FIRST_BYTE_SHIFT & 255);
			array[3] = (byte)(model.MaxCctValue.Value & 255);
			array[4] = (byte)(model.CctValue.Value >> FIRST_BYTE_SHIFT & 255);
			array[5] = (byte)(model.CctValue.Value & 255);
			array[6] = model.WarmEfficacy.Value;
			array[7] = model.ColdEfficacy.Value;
			// The curve count fits one byte, so only its low 8 bits are sent.
			array[8] = (byte)model.NumberOfActiveCurves.Value;
			int offset = 9;
			int i = 0;
			// Each curve takes four bytes starting at offset 9, then 13, 17 and so on: value high,
			// value low, warm percentage, cold percentage.
			while (i < model.NumberOfActiveCurves.Value)
			{
				int value = model.CctCurves.Parameters[i].CctCurveValueParameter.Value;
				array[offset] = (byte)(value >> FIRST_BYTE_SHIFT & 255);
				array[offset + 1] = (byte)(value & 255);
				array[offset + 2] = model.CctCurves.Parameters[i].WarmPercentageParameter.Value;
				array[offset + 3] = model.CctCurves.Parameters[i].ColdPercentageParameter.Value;
				offset += 4;
				i++;
			}
			return array;
		}
		/// <summary>
		/// Runs inside ExecuteReadWriteFunction; the Values name used there is the one
		/// HandleFeatureDataReceived checks before reading the script's tables.
		/// </summary>
		private void ReadConfigurationValues()
		{
			((CctMultiChannelScript)base.Script).ReadValues(base.ReadNode);
		}

		/// <summary>
		/// Sends the current Model, not TempModel, so values received from a read are not written
		/// back unless they reach Model.
		/// </summary>
		private void WriteConfigurationValues()
		{
			((CctMultiChannelScript)base.Script).WriteValues(this.GetConfigurationData(this.ViewModelData), base.WriteNode);
		}
	}
}
