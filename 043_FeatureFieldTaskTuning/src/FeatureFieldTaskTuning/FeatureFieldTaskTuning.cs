/*
 * Plugin entry for the field task tuning feature, handing out its device script, view model and
 * data handler. The handler moves one integer between the view model and a one-column, one-row
 * FeatureData table for loading and saving. It also queues device reads and writes through the
 * script. Values read back from the device go into TempModel, not Model, while writes and saves
 * always use Model.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureFieldTaskTuning;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureFieldTaskTuning
{
    public class FeatureFieldTaskTuning : IFeaturePlugin
    {
        public string FeatureId
        {
            get { return FeatureSet.FieldTaskTuning.FeatureId; }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Any other script id gets null.
            if (scriptId == FeatureSet.FieldTaskTuning.FieldTaskTuningValue)
            {
                return new FieldTaskTuningDeviceScript(commManager);
            }

            return null;
        }

        /// <summary>
        /// The featureId and readableName arguments are ignored; the view model is always built
        /// from the FeatureSet id and short name.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new FieldTaskTuningViewModel(FeatureSet.FieldTaskTuning.FeatureId, FeatureSet.FieldTaskTuning.ShortName, featureVersion);
        }

        /// <summary>
        /// Does nothing, so the view model keeps the defaults its constructor sets.
        /// </summary>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // If viewModel is not a FieldTaskTuningViewModel, the as cast passes null to the base
            // constructor.
            return new FieldTaskTuningDataHandler(viewModel as FieldTaskTuningViewModel);
        }
    }
}

internal class FieldTaskTuningDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public FieldTaskTuningDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.FieldTaskTuning)
    {
    }

    /// <summary>
    /// Hides the base Model with a typed view; the cast throws if the base model is another type.
    /// </summary>
    private new FieldTaskTuningViewModelData Model
    {
        get
        {
            return (FieldTaskTuningViewModelData)base.Model;
        }
    }

    private new FieldTaskTuningViewModelData TempModel
    {
        get
        {
            return (FieldTaskTuningViewModelData)base.TempModel;
        }
    }

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // A missing key reports an error with the received key/value pairs and returns null, so
        // the caller gets no view model.
        if (!data.ItemData.ContainsKey(FeatureSet.FieldTaskTuning.FieldTaskTuningValue))
        {
            var errorString = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            var detailString = GetStringWithFeatureDataKeyValuePairs(data);
            InvokeErrorMessage(errorString, detailString);
            return null;
        }

        // The value goes into a clone, so the live Model stays unchanged and the caller gets a
        // validated copy to accept or reject.
        var holder = (FieldTaskTuningViewModelData)Model.Clone();
        var item = data.ItemData[FeatureSet.FieldTaskTuning.FieldTaskTuningValue];
        // Only the first row is read, and an empty table throws here.
        holder.FieldTaskTuningValue.Value = item.FeatureData.Rows[0].Field<int>(FeatureSet.FieldTaskTuning.FieldTaskTuningValue);

        holder.Validate();

        return holder;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // An invalid model is reported and an empty FeatureData is returned, with no item added.
        if (!Model.IsValid)
        {
            var errorString = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            var detailString = GetStringWithInstanceValuePairs(Model);
            InvokeErrorMessage(errorString, detailString);
            return data;
        }

        var item = new FeatureItemData();

        item.ItemName = FeatureSet.FieldTaskTuning.FieldTaskTuningValue;
        item.FeatureData = CreateDataTableOfFieldTaskTuningValue();

        data.ItemData.Add(item.ItemName, item);

        return data;
    }

    public override void ReadConfiguration()
    {
        var scriptV1 = (FieldTaskTuningDeviceScript)Script;
        // The read is only queued here; the value comes back later through
        // HandleFeatureDataReceived.
        ExecuteReadWriteFunction(() => scriptV1.QueueNodeRead(ReadNode), FeatureSet.FieldTaskTuning.FieldTaskTuningValue);
    }

    public override void WriteConfiguration()
    {
        var scriptV1 = (FieldTaskTuningDeviceScript)Script;
        // QueueNodeWrite rejects values outside 0–100 with an ArgumentException before anything is
        // queued.
        ExecuteReadWriteFunction(() => scriptV1.QueueNodeWrite(Model.FieldTaskTuningValue.Value, WriteNode), FeatureSet.FieldTaskTuning.FieldTaskTuningValue);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        var data = Script.GetData(featureName);

        if (featureName == FeatureSet.FieldTaskTuning.FieldTaskTuningValue)
        {
            // Received values go into TempModel rather than Model, and other feature names are
            // ignored.
            TempModel.FieldTaskTuningValue.Value = data.Rows[0].Field<int>(FeatureSet.FieldTaskTuning.FieldTaskTuningValue);
        }
    }

    private DataTable CreateDataTableOfFieldTaskTuningValue()
    {
        // Table name, column name and item key are the same string, which is the layout
        // SetFeatureData reads back.
        var data = new DataTable(FeatureSet.FieldTaskTuning.FieldTaskTuningValue);

        data.Columns.Add(FeatureSet.FieldTaskTuning.FieldTaskTuningValue, typeof(int));
        data.Rows.Add(Model.FieldTaskTuningValue.Value);

        return data;
    }
}
