using System.Data;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureOccupancyDaylight;
using Utility;

/// <summary>
/// Moves the occupancy daylight settings between the model, feature data and the scripts: the seven
/// settings of both configuration banks as one item, and from script V2 on the occupancy mode and
/// eco level as items of their own.
/// </summary>
internal class OccupancyDaylightDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public OccupancyDaylightDataHandler(OccupancyDaylightViewModel viewModel)
        : base(viewModel, FeatureSet.OccupancyDaylight)
    {
    }

    private new OccupancyDaylightViewModelData Model => (OccupancyDaylightViewModelData)base.Model;

    private new OccupancyDaylightViewModelData TempModel => (OccupancyDaylightViewModelData)base.TempModel;

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!Model.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
            return data;
        }

        if (allowSaving)
        {
            var values = new DataTable(FeatureSet.OccupancyDaylight.Values);
            values.Columns.Add(FeatureSet.OccupancyDaylight.HoldTime, typeof(int));
            values.Columns.Add(FeatureSet.OccupancyDaylight.ProlongTime, typeof(int));
            values.Columns.Add(FeatureSet.OccupancyDaylight.GraceFading, typeof(int));
            values.Columns.Add(FeatureSet.OccupancyDaylight.BackgroundLightLevel, typeof(int));
            values.Columns.Add(FeatureSet.OccupancyDaylight.LedIndicator, typeof(bool));
            values.Columns.Add(FeatureSet.OccupancyDaylight.Occupancy, typeof(bool));
            values.Columns.Add(FeatureSet.OccupancyDaylight.DaylightBasedControl, typeof(bool));
            values.Rows.Add(Model.HoldTime.Value, Model.ProlongTime.Value, Model.GraceFading.Value, Model.BackgroundLightLevel.Value,
                Model.LedIndicator.Value, Model.Occupancy.Value, Model.DaylightBasedControl.Value);
            AddItem(data, values);

            if (Model.HasScriptV2Values)
            {
                AddItem(data, SingleValueTable(FeatureSet.OccupancyDaylight.OccupancyMode, Model.OccupancyMode.Value));
                AddItem(data, SingleValueTable(FeatureSet.OccupancyDaylight.EcoLevel, Model.EcoLevel.Value));
            }
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Every item the model saves must be there, since each is read below.
        if (!data.ItemData.ContainsKey(FeatureSet.OccupancyDaylight.Values)
            || Model.HasScriptV2Values && (!data.ItemData.ContainsKey(FeatureSet.OccupancyDaylight.OccupancyMode)
                                           || !data.ItemData.ContainsKey(FeatureSet.OccupancyDaylight.EcoLevel)))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId, data.FeatureVersion));
            return null;
        }

        // Loaded into a clone, so the live model stays unchanged until the caller takes it.
        var model = (OccupancyDaylightViewModelData)Model.Clone();

        if (allowLoadingConfiguration)
        {
            SetValues(model, data.ItemData[FeatureSet.OccupancyDaylight.Values].FeatureData.Rows[0]);

            if (model.HasScriptV2Values)
            {
                model.OccupancyMode.Value = data.ItemData[FeatureSet.OccupancyDaylight.OccupancyMode].FeatureData.Rows[0].Field<byte>(FeatureSet.OccupancyDaylight.OccupancyMode);
                model.EcoLevel.Value = data.ItemData[FeatureSet.OccupancyDaylight.EcoLevel].FeatureData.Rows[0].Field<byte>(FeatureSet.OccupancyDaylight.EcoLevel);
            }
        }

        model.Validate();
        return model;
    }

    public override void ReadConfiguration()
    {
        var script = (OccupancyDaylightScript)Script;
        ExecuteReadWriteFunction(() => script.ResetValues(ReadNode), FeatureSet.OccupancyDaylight.Values);

        // The occupancy mode and eco level are read only by the script that has them.
        if (Script is OccupancyDaylightFeature scriptV2 && Model.HasScriptV2Values)
        {
            ExecuteReadWriteFunction(() => scriptV2.QueueOccupancyModeRead(ReadNode), FeatureSet.OccupancyDaylight.OccupancyMode);
            ExecuteReadWriteFunction(() => scriptV2.QueueEcoLevelRead(ReadNode), FeatureSet.OccupancyDaylight.EcoLevel);
        }
    }

    public override void WriteConfiguration()
    {
        var script = (OccupancyDaylightScript)Script;
        var model = Model;
        ExecuteReadWriteFunction(() => script.SetOccupancySettings(model.HoldTime.Value, model.ProlongTime.Value, model.GraceFading.Value,
                model.BackgroundLightLevel.Value, model.LedIndicator.Value, model.Occupancy.Value, model.DaylightBasedControl.Value, WriteNode),
            FeatureSet.OccupancyDaylight.Values);

        if (Script is OccupancyDaylightFeature scriptV2 && model.HasScriptV2Values)
        {
            var occupancyMode = model.OccupancyMode.Value;
            var ecoLevel = model.EcoLevel.Value;
            ExecuteReadWriteFunction(() => scriptV2.QueueOccupancyModeWrite(occupancyMode, WriteNode), FeatureSet.OccupancyDaylight.OccupancyMode);
            ExecuteReadWriteFunction(() => scriptV2.QueueEcoLevelWrite(ecoLevel, WriteNode), FeatureSet.OccupancyDaylight.EcoLevel);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        var table = Script.GetData(featureName);

        if (featureName == FeatureSet.OccupancyDaylight.Values)
        {
            SetValues(TempModel, table.Rows[0]);
        }
        else if (featureName == FeatureSet.OccupancyDaylight.OccupancyMode)
        {
            TempModel.OccupancyMode.Value = table.Rows[0].Field<byte>(FeatureSet.OccupancyDaylight.OccupancyMode);
        }
        else if (featureName == FeatureSet.OccupancyDaylight.EcoLevel)
        {
            TempModel.EcoLevel.Value = table.Rows[0].Field<byte>(FeatureSet.OccupancyDaylight.EcoLevel);
        }
    }

    /// <summary>
    /// The seven settings of a row laid out as the script's values table.
    /// </summary>
    private static void SetValues(OccupancyDaylightViewModelData model, DataRow row)
    {
        model.HoldTime.Value = row.Field<int>(FeatureSet.OccupancyDaylight.HoldTime);
        model.ProlongTime.Value = row.Field<int>(FeatureSet.OccupancyDaylight.ProlongTime);
        model.GraceFading.Value = row.Field<int>(FeatureSet.OccupancyDaylight.GraceFading);
        model.BackgroundLightLevel.Value = row.Field<int>(FeatureSet.OccupancyDaylight.BackgroundLightLevel);
        model.LedIndicator.Value = row.Field<bool>(FeatureSet.OccupancyDaylight.LedIndicator);
        model.Occupancy.Value = row.Field<bool>(FeatureSet.OccupancyDaylight.Occupancy);
        model.DaylightBasedControl.Value = row.Field<bool>(FeatureSet.OccupancyDaylight.DaylightBasedControl);
    }

    private static DataTable SingleValueTable(string name, byte value)
    {
        var table = new DataTable(name);
        table.Columns.Add(name, typeof(byte));
        table.Rows.Add(value);
        return table;
    }

    private static void AddItem(FeatureData data, DataTable table)
    {
        var item = new FeatureItemData { ItemName = table.TableName, FeatureData = table };
        data.ItemData.Add(item.ItemName, item);
    }
}
