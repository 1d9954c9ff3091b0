/*
 * Connects a four-value scene setting (red, purple, green and yellow, one byte each) to the
 * generic feature framework through a plugin, a data handler and an abstract device script. The
 * plugin hands out the view model, the data handler bound to it and, for one script id, a memory
 * handler script. The data handler moves the four values between saved FeatureData tables, the
 * view model and the script. A device read fills the script's four tables and is copied into the
 * temporary model; a write packs the model's four values into two bytes.
 */
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System;
using System.Data;
using Utility;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureLcu2071;
using String = System.String;

namespace FeatureLcu2071
{
	/// <summary>
	/// Plugin entry point; every object it creates uses the fixed Lcu2071 feature id and short name
	/// from FeatureSet.
	/// </summary>
	public class FeatureLcu2071 : IFeaturePlugin
	{
		public string FeatureId
		{
			get
			{
				return global::Utility.FeatureSet.Lcu2071.FeatureId;
			}
		}

		/// <summary>
		/// Only the one recognised script id yields a script, built on the given communication
		/// manager; any other id returns null.
		/// </summary>
		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
		{
			if (scriptId == TextResources.bd(16105))
			{
				return new Lcu2071MemoryHandler(commManager);
			}

			return null;
		}

		/// <summary>
		/// The featureId and readableName arguments are not used; only featureVersion changes the
		/// result.
		/// </summary>
		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
		{
			return new Lcu2071ViewModel(global::Utility.FeatureSet.Lcu2071.FeatureId, global::Utility.FeatureSet.Lcu2071.ShortName, featureVersion);
		}

		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
		}

		/// <summary>
		/// The `as` cast gives the handler a null view model when the caller passes a different
		/// view-model type.
		/// </summary>
		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			return new Lcu2071DataHandler(viewModel as Lcu2071ViewModel);
		}
	}

}

/// <summary>
/// Carries scene values between saved feature files, the view model and the device script, reading
/// from Model and writing device reads into TempModel.
/// </summary>
internal class Lcu2071DataHandler : FeatureDataHandlerBase, IFileDataHandler
{
	#region Properties

	/// <summary>
	/// Bit offset that puts a second value in the high four bits of a packed byte.
	/// </summary>
	private const int SECOND_NIBBLE_SHIFT = 4;

	private Lcu2071ViewModelData ModelData { get { return (Lcu2071ViewModelData)Model; } }
	private Lcu2071ViewModelData TempModelData { get { return (Lcu2071ViewModelData)TempModel; } }

	#endregion

	#region Methods

	public Lcu2071DataHandler(FeatureViewModel viewModel) : base(viewModel, global::Utility.FeatureSet.Lcu2071) { }

	/// <summary>
	/// Returns a new, validated copy of the model, or null when the file lacks any of the four
	/// scene items.
	/// </summary>
	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		FeatureItemData fidItemData;

		// All four items must be present before anything is read, so a partial file never yields a
		// half-loaded model.
		if (!data.ItemData.ContainsKey(global::Utility.FeatureSet.Lcu2071.RedSceneSettings) || !data.ItemData.ContainsKey(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings) ||
			!data.ItemData.ContainsKey(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings) || !data.ItemData.ContainsKey(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings))
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
			return null;
		}

		// Works on a clone so Model itself stays unchanged; the caller decides whether to apply
		// the result.
		var viewModelData = (Lcu2071ViewModelData)ModelData.Clone();
		if (allowLoadingConfiguration)
		{
			// Event notifications are suspended while the four values are set and resumed
			// afterwards.
			viewModelData.SuspendEvents();

			fidItemData = data.ItemData[global::Utility.FeatureSet.Lcu2071.RedSceneSettings];
			// Reads the first row only; an empty table or a column that is not Byte throws here.
			viewModelData.RedSceneSettings.Value = (Byte)fidItemData.FeatureData.Rows[0][global::Utility.FeatureSet.Lcu2071.RedSceneSettings];

			fidItemData = data.ItemData[global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings];
			viewModelData.PurpleSceneSettings.Value = (Byte)fidItemData.FeatureData.Rows[0][global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings];

			fidItemData = data.ItemData[global::Utility.FeatureSet.Lcu2071.GreenSceneSettings];
			viewModelData.GreenSceneSettings.Value = (Byte)fidItemData.FeatureData.Rows[0][global::Utility.FeatureSet.Lcu2071.GreenSceneSettings];

			fidItemData = data.ItemData[global::Utility.FeatureSet.Lcu2071.YellowSceneSettings];
			viewModelData.YellowSceneSettings.Value = (Byte)fidItemData.FeatureData.Rows[0][global::Utility.FeatureSet.Lcu2071.YellowSceneSettings];

			viewModelData.ResumeEvents();
		}

		// Runs even when configuration loading is off, so an unchanged clone still comes back
		// validated.
		viewModelData.Validate();
		return viewModelData;
	}

	/// <summary>
	/// An invalid model gives an error message and a FeatureData with no items; allowSaving false
	/// also gives no items.
	/// </summary>
	public FeatureData GetFeatureData(bool allowSaving)
	{
		var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

		if (!ModelData.IsValid)
		{
			InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
			return data;
		}

		// Each value becomes a one-row, one-column Byte table named after its setting, the same
		// shape SetFeatureData reads back.
		if (allowSaving)
		{
			var tableRed = new DataTable(global::Utility.FeatureSet.Lcu2071.RedSceneSettings);
			tableRed.Columns.Add(global::Utility.FeatureSet.Lcu2071.RedSceneSettings, typeof(Byte));
			tableRed.Rows.Add(ModelData.RedSceneSettings.Value);
			var fidRed = new FeatureItemData { ItemName = global::Utility.FeatureSet.Lcu2071.RedSceneSettings, FeatureData = tableRed };
			data.ItemData.Add(fidRed.ItemName, fidRed);

			var tablePurple = new DataTable(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings);
			tablePurple.Columns.Add(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings, typeof(Byte));
			tablePurple.Rows.Add(ModelData.PurpleSceneSettings.Value);
			var fidPurple = new FeatureItemData { ItemName = global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings, FeatureData = tablePurple };
			data.ItemData.Add(fidPurple.ItemName, fidPurple);

			var tableGreen = new DataTable(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings);
			tableGreen.Columns.Add(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings, typeof(Byte));
			tableGreen.Rows.Add(ModelData.GreenSceneSettings.Value);
			var fidGreen = new FeatureItemData { ItemName = global::Utility.FeatureSet.Lcu2071.GreenSceneSettings, FeatureData = tableGreen };
			data.ItemData.Add(fidGreen.ItemName, fidGreen);

			var tableYellow = new DataTable(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings);
			tableYellow.Columns.Add(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings, typeof(Byte));
			tableYellow.Rows.Add(ModelData.YellowSceneSettings.Value);
			var fidYellow = new FeatureItemData { ItemName = global::Utility.FeatureSet.Lcu2071.YellowSceneSettings, FeatureData = tableYellow };
			data.ItemData.Add(fidYellow.ItemName, fidYellow);
		}

		return data;
	}

	public Boolean IsDataValidForSaving()
	{
		return Model.IsValid;
	}

	/// <summary>
	/// Only the SceneValues name queued by the script's read and write is handled; other names are
	/// ignored.
	/// </summary>
	public override void HandleFeatureDataReceived(String featureName)
	{
		if (featureName == global::Utility.FeatureSet.Lcu2071.SceneValues)
		{
			var dtRed = Script.GetData(global::Utility.FeatureSet.Lcu2071.RedSceneSettings);
			// Reads row 0, so it relies on the read having filled each table that ReadSceneData
			// cleared.
			TempModelData.RedSceneSettings.Value = dtRed.Rows[0].Field<Byte>(global::Utility.FeatureSet.Lcu2071.RedSceneSettings);

			var dtPurple = Script.GetData(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings);
			TempModelData.PurpleSceneSettings.Value = dtPurple.Rows[0].Field<Byte>(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings);

			var dtGreen = Script.GetData(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings);
			TempModelData.GreenSceneSettings.Value = dtGreen.Rows[0].Field<Byte>(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings);

			var dtYellow = Script.GetData(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings);
			TempModelData.YellowSceneSettings.Value = dtYellow.Rows[0].Field<Byte>(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings);
		}
	}

	public override void ReadConfiguration()
	{
		// Throws InvalidCastException if the script is not an Lcu2071Script.
		var lcu2071Script = (Lcu2071Script)Script;
		ExecuteReadWriteFunction(() => lcu2071Script.ReadSceneData(ReadNode), global::Utility.FeatureSet.Lcu2071.SceneValues);
	}

	public override void WriteConfiguration()
	{
		var lcu2071Script = (Lcu2071Script)Script;
		var data = new Byte[2];
		// Packs two values per byte, low nibble first. For example, purple 3 and red 5 give 3 << 4
		// | 5 = 0x35. The fields stay separate only when each value is 15 or less.
		data[0] = (Byte)(ModelData.PurpleSceneSettings.Value << SECOND_NIBBLE_SHIFT | ModelData.RedSceneSettings.Value);
		data[1] = (Byte)(ModelData.YellowSceneSettings.Value << SECOND_NIBBLE_SHIFT | ModelData.GreenSceneSettings.Value);
		ExecuteReadWriteFunction(() => lcu2071Script.WriteSceneData(data, WriteNode), global::Utility.FeatureSet.Lcu2071.SceneValues);
	}
	#endregion

}

/// <summary>
/// Base script holding four one-byte tables keyed by setting name; subclasses supply the actual
/// node read and write.
/// </summary>
internal abstract class Lcu2071Script : FeatureScript
{
	#region Constructor
	/// <summary>
	/// Registers the tables that HandleFeatureDataReceived later reads through Script.GetData, each
	/// with one Byte column named like its table.
	/// </summary>
	protected Lcu2071Script(ICommunicationManager commManager) : base(commManager, null)
	{
		FeatureData.Add(global::Utility.FeatureSet.Lcu2071.RedSceneSettings, new DataTable(global::Utility.FeatureSet.Lcu2071.RedSceneSettings)
		{
			Columns = { { global::Utility.FeatureSet.Lcu2071.RedSceneSettings, typeof(Byte) } }
		});
		FeatureData.Add(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings, new DataTable(global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings)
		{
			Columns = { { global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings, typeof(Byte) } }
		});
		FeatureData.Add(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings, new DataTable(global::Utility.FeatureSet.Lcu2071.GreenSceneSettings)
		{
			Columns = { { global::Utility.FeatureSet.Lcu2071.GreenSceneSettings, typeof(Byte) } }
		});
		FeatureData.Add(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings, new DataTable(global::Utility.FeatureSet.Lcu2071.YellowSceneSettings)
		{
			Columns = { { global::Utility.FeatureSet.Lcu2071.YellowSceneSettings, typeof(Byte) } }
		});
	}
	#endregion

	#region Actions
	internal void ReadSceneData(NetworkNode node)
	{
		// Old rows are cleared first, so row 0 after this read can only come from the new read.
		FeatureData[global::Utility.FeatureSet.Lcu2071.RedSceneSettings].Clear();
		FeatureData[global::Utility.FeatureSet.Lcu2071.PurpleSceneSettings].Clear();
		FeatureData[global::Utility.FeatureSet.Lcu2071.GreenSceneSettings].Clear();
		FeatureData[global::Utility.FeatureSet.Lcu2071.YellowSceneSettings].Clear();

		// Queued under the SceneValues name, which is the name the data handler filters on when
		// data arrives.
		QueueAction(() => ReadNodeValues(node), global::Utility.FeatureSet.Lcu2071.SceneValues, ReadWriteStatus.Read, node);
	}
	protected abstract void ReadNodeValues(NetworkNode node);

	/// <summary>
	/// Expects the two packed bytes built in WriteConfiguration and queues them for the node under
	/// the same SceneValues name.
	/// </summary>
	internal void WriteSceneData(Byte[] data, NetworkNode node)
	{
		QueueAction(() => WriteNodeValues(data, node), global::Utility.FeatureSet.Lcu2071.SceneValues, ReadWriteStatus.Write, node);
	}
	protected abstract void WriteNodeValues(Byte[] data, NetworkNode node);
	#endregion

}
