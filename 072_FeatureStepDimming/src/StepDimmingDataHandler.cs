/*
 * Moves step-dimming settings between a view model, saved feature data and a device script.
 * SetFeatureData and GetFeatureData convert between the model and a FeatureData that holds one
 * single-column DataTable per item, keyed by item name. The Read and Write overrides hand their
 * work to the script through ExecuteReadWriteFunction. Device reads come back through
 * HandleFeatureDataReceived, which copies the script's tables into TempModel rather than Model.
 * The Enabled item takes part only when the model's HasEnabled is set, while the mode and the
 * three dim levels always do.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureStepDimming;
using Utility;

internal class StepDimmingDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
	public StepDimmingDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.StepDimming)
	{
	}

	private StepDimmingViewModelData Model
	{
		get
		{
			return (StepDimmingViewModelData)base.Model;
		}
	}

	private StepDimmingViewModelData TempModel
	{
		get
		{
			return (StepDimmingViewModelData)base.TempModel;
		}
	}

	/// <summary>
	/// Saving from file relies only on the model's own validity flag; no item-by-item check is done
	/// here.
	/// </summary>
	public bool IsDataValidForSaving()
	{
		return base.Model.IsValid;
	}

	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		FeatureViewModel result;
		// The check runs before any item is read, so a missing key gives an error message and a
		// null result instead of a KeyNotFoundException from the indexers below.
		if (!StepDimmingDataHandler.HasRequiredItems(data, base.Model.HasEnabled))
		{
			string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, base.FeatureId);
			base.InvokeErrorMessage(message, null);
			result = null;
		}
		else
		{
			// Works on a clone so that Model is left unchanged; the caller gets the clone as the
			// result and decides what to do with it.
			StepDimmingViewModelData viewModelData = (StepDimmingViewModelData)this.Model.Clone();
			if (allowLoadingEnabled && base.Model.HasEnabled)
			{
				FeatureItemData enabledItem = data.ItemData[FeatureSet.StepDimming.Enabled];
				// The cell is unboxed with a direct cast, so a cell holding something other than a
				// bool throws an InvalidCastException; the row index comes from ResourceTables.
				viewModelData.FeatureEnabled = (bool)enabledItem.FeatureData.Rows[ResourceTables.GetIntValue(0)][FeatureSet.StepDimming.Enabled];
			}
			if (allowLoadingConfiguration)
			{
				// Events are held while the four values are set one after another, then resumed,
				// and Validate runs once on the finished set of values.
				viewModelData.SuspendEvents();
				FeatureItemData modeItem = data.ItemData[FeatureSet.StepDimming.Mode];
				viewModelData.Mode.Value = (byte)modeItem.FeatureData.Rows[ResourceTables.GetIntValue(0)][FeatureSet.StepDimming.Mode];
				FeatureItemData biLevelItem = data.ItemData[FeatureSet.StepDimming.BiLevelActiveDimLevel];
				viewModelData.BiLevelActiveDimLevel.Value = (byte)biLevelItem.FeatureData.Rows[ResourceTables.GetIntValue(0)][FeatureSet.StepDimming.BiLevelActiveDimLevel];
				FeatureItemData triLevel1Item = data.ItemData[FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel];
				viewModelData.TriLevelLine1ActiveDimLevel.Value = (byte)triLevel1Item.FeatureData.Rows[ResourceTables.GetIntValue(0)][FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel];
				FeatureItemData triLevel2Item = data.ItemData[FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel];
				viewModelData.TriLevelLine2ActiveDimLevel.Value = (byte)triLevel2Item.FeatureData.Rows[ResourceTables.GetIntValue(0)][FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel];
				viewModelData.ResumeEvents();
			}
			// Validate runs even when neither flag allows loading, so the returned clone always
			// carries a fresh validity state.
			viewModelData.Validate();
			result = viewModelData;
		}
		return result;
	}

	public FeatureData GetFeatureData(bool allowSaving)
	{
		FeatureData featureData = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);
		FeatureData result;
		// An invalid model still yields a FeatureData with id, extension and version but no items,
		// after the error message is raised.
		if (!this.Model.IsValid)
		{
			string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, base.FeatureId);
			base.InvokeErrorMessage(message, null);
			result = featureData;
		}
		else
		{
			// With allowSaving false the result is the same item-less FeatureData, and no error is
			// raised.
			if (allowSaving)
			{
				if (base.Model.HasEnabled)
				{
					// Each item becomes a DataTable with one column named after the item and one
					// row; SetFeatureData reads cells back by that column name with a direct cast,
					// so the column name and type here must stay in step with it.
					DataTable dataTable = new DataTable(FeatureSet.StepDimming.Enabled);
					dataTable.Columns.Add(FeatureSet.StepDimming.Enabled, typeof(bool));
					dataTable.Rows.Add(new object[]
					{
						this.Model.FeatureEnabled
					});
					FeatureItemData enabledItem = new FeatureItemData
					{
						ItemName = FeatureSet.StepDimming.Enabled,
						FeatureData = dataTable
					};
					// Items are keyed by ItemName, the same key HasRequiredItems looks for when
					// this data is loaded again.
					featureData.ItemData.Add(enabledItem.ItemName, enabledItem);
				}
				DataTable modeTable = new DataTable(FeatureSet.StepDimming.Mode);
				modeTable.Columns.Add(FeatureSet.StepDimming.Mode, typeof(byte));
				modeTable.Rows.Add(new object[]
				{
					this.Model.Mode.Value
				});
				FeatureItemData modeItem = new FeatureItemData
				{
					ItemName = FeatureSet.StepDimming.Mode,
					FeatureData = modeTable
				};
				featureData.ItemData.Add(modeItem.ItemName, modeItem);
				DataTable biLevelTable = new DataTable(FeatureSet.StepDimming.BiLevelActiveDimLevel);
				biLevelTable.Columns.Add(FeatureSet.StepDimming.BiLevelActiveDimLevel, typeof(byte));
				biLevelTable.Rows.Add(new object[]
				{
					this.Model.BiLevelActiveDimLevel.Value
				});
				FeatureItemData biLevelItem = new FeatureItemData
				{
					ItemName = FeatureSet.StepDimming.BiLevelActiveDimLevel,
					FeatureData = biLevelTable
				};
				featureData.ItemData.Add(biLevelItem.ItemName, biLevelItem);
				DataTable triLevel1Table = new DataTable(FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel);
				triLevel1Table.Columns.Add(FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel, typeof(byte));
				triLevel1Table.Rows.Add(new object[]
				{
					this.Model.TriLevelLine1ActiveDimLevel.Value
				});
				FeatureItemData triLevel1Item = new FeatureItemData
				{
					ItemName = FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel,
					FeatureData = triLevel1Table
				};
				featureData.ItemData.Add(triLevel1Item.ItemName, triLevel1Item);
				DataTable triLevel2Table = new DataTable(FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel);
				triLevel2Table.Columns.Add(FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel, typeof(byte));
				triLevel2Table.Rows.Add(new object[]
				{
					this.Model.TriLevelLine2ActiveDimLevel.Value
				});
				FeatureItemData triLevel2Item = new FeatureItemData
				{
					ItemName = FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel,
					FeatureData = triLevel2Table
				};
				featureData.ItemData.Add(triLevel2Item.ItemName, triLevel2Item);
			}
			result = featureData;
		}
		return result;
	}

	public override void HandleFeatureDataReceived(string featureName)
	{
		// Only the Values name is handled here, the same name that ReadConfiguration and
		// WriteConfiguration pass to ExecuteReadWriteFunction; any other name is ignored.
		if (featureName == FeatureSet.StepDimming.Values)
		{
			DataTable data;
			// Results go into TempModel, not Model, and Enabled is fetched from the script only
			// when HasEnabled is set; Field<T> throws if a cell holds another type.
			if (base.Model.HasEnabled)
			{
				data = base.Script.GetData(FeatureSet.StepDimming.Enabled);
				this.TempModel.FeatureEnabled = data.Rows[ResourceTables.GetIntValue(0)].Field<bool>(FeatureSet.StepDimming.Enabled);
			}
			data = base.Script.GetData(FeatureSet.StepDimming.Mode);
			this.TempModel.Mode.Value = data.Rows[ResourceTables.GetIntValue(0)].Field<byte>(FeatureSet.StepDimming.Mode);
			data = base.Script.GetData(FeatureSet.StepDimming.BiLevelActiveDimLevel);
			this.TempModel.BiLevelActiveDimLevel.Value = data.Rows[ResourceTables.GetIntValue(0)].Field<byte>(FeatureSet.StepDimming.BiLevelActiveDimLevel);
			data = base.Script.GetData(FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel);
			this.TempModel.TriLevelLine1ActiveDimLevel.Value = data.Rows[ResourceTables.GetIntValue(0)].Field<byte>(FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel);
			data = base.Script.GetData(FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel);
			this.TempModel.TriLevelLine2ActiveDimLevel.Value = data.Rows[ResourceTables.GetIntValue(0)].Field<byte>(FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel);
		}
	}

	public override void ReadEnabled()
	{
		// Does nothing when the model has no Enabled item.
		if (base.Model.HasEnabled)
		{
			// The context captures the script and handler so the Action can run later inside
			// ExecuteReadWriteFunction; the cast throws an InvalidCastException if Script is not a
			// StepDimmingFeature.
			StepDimmingDataHandler.ReadEnabledContext context = new StepDimmingDataHandler.ReadEnabledContext();
			context.script = (StepDimmingFeature)base.Script;
			context.Handler = this;
			this.ExecuteReadWriteFunction(new Action(context.LoadEnabled), FeatureSet.StepDimming.Enabled);
		}
	}

	public override void WriteEnabled()
	{
		if (base.Model.HasEnabled)
		{
			// Unlike WriteConfiguration, no value is captured here: SaveEnabled reads
			// Model.FeatureEnabled at the moment the action runs.
			StepDimmingDataHandler.WriteEnabledContext context = new StepDimmingDataHandler.WriteEnabledContext();
			context.script = (StepDimmingFeature)base.Script;
			context.Handler = this;
			this.ExecuteReadWriteFunction(new Action(context.SaveEnabled), FeatureSet.StepDimming.Enabled);
		}
	}

	public override void ReadConfiguration()
	{
		StepDimmingDataHandler.ReadConfigurationContext context = new StepDimmingDataHandler.ReadConfigurationContext();
		context.script = (StepDimmingFeature)base.Script;
		context.Handler = this;
		this.ExecuteReadWriteFunction(new Action(context.LoadValues), FeatureSet.StepDimming.Values);
	}

	public override void WriteConfiguration()
	{
		StepDimmingDataHandler.WriteConfigurationContext context = new StepDimmingDataHandler.WriteConfigurationContext();
		context.script = (StepDimmingFeature)base.Script;
		context.Handler = this;
		// The four byte values are copied into the dictionary now, so changes made to Model after
		// this call do not reach the device write.
		context.values = new Dictionary<string, byte>
		{
			{
				FeatureSet.StepDimming.Mode,
				this.Model.Mode.Value
			},
			{
				FeatureSet.StepDimming.BiLevelActiveDimLevel,
				this.Model.BiLevelActiveDimLevel.Value
			},
			{
				FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel,
				this.Model.TriLevelLine1ActiveDimLevel.Value
			},
			{
				FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel,
				this.Model.TriLevelLine2ActiveDimLevel.Value
			}
		};
		this.ExecuteReadWriteFunction(new Action(context.SaveValues), FeatureSet.StepDimming.Values);
	}

	/// <summary>
	/// Returns true only if every listed key is present, with Enabled required only for models that
	/// have it. For example, a model with HasEnabled set and data holding the four dimming items
	/// but no Enabled gives false.
	/// </summary>
	private static bool HasRequiredItems(FeatureData data, bool modelHasEnabled)
	{
		List<string> list = new List<string>();
		list.Add(FeatureSet.StepDimming.BiLevelActiveDimLevel);
		list.Add(FeatureSet.StepDimming.Mode);
		list.Add(FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel);
		list.Add(FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel);
		if (modelHasEnabled)
		{
			list.Add(FeatureSet.StepDimming.Enabled);
		}
		return Enumerable.All<string>(list, new Func<string, bool>(data.ItemData.ContainsKey));
	}

	/// <summary>
	/// Each context class holds the script and handler that one Action needs, and its method
	/// forwards to the script with the handler's ReadNode or WriteNode.
	/// </summary>
	private sealed class ReadEnabledContext
	{
		internal void LoadEnabled()
		{
			this.script.RefreshEnabled(this.Handler.ReadNode);
		}

		public StepDimmingFeatureScript script;

		public StepDimmingDataHandler Handler;
	}

	private sealed class WriteEnabledContext
	{
		internal void SaveEnabled()
		{
			// FeatureEnabled and WriteNode are read at the time the action runs, not when it was
			// queued.
			this.script.SetEnabledState(this.Handler.Model.FeatureEnabled, this.Handler.WriteNode);
		}

		public StepDimmingFeatureScript script;

		public StepDimmingDataHandler Handler;
	}

	private sealed class ReadConfigurationContext
	{
		internal void LoadValues()
		{
			this.script.RefreshDimming(this.Handler.ReadNode);
		}

		public StepDimmingFeatureScript script;

		public StepDimmingDataHandler Handler;
	}

	private sealed class WriteConfigurationContext
	{
		internal void SaveValues()
		{
			// Sends the dictionary built in WriteConfiguration, keyed by item name, to the script
			// along with the handler's WriteNode.
			this.script.WriteDimmingValues(this.values, this.Handler.WriteNode);
		}

		public StepDimmingFeatureScript script;

		public Dictionary<string, byte> values;

		public StepDimmingDataHandler Handler;
	}
}
