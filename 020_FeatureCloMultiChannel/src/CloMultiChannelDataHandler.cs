using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureClo;
using FeatureCloMultiChannel;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Moves the multi channel CLO settings between the view model, saved feature data and the node.
/// A channel's schedule travels as a table of scenes: burning time in steps and dim level, as the
/// node keeps them.
/// </summary>
internal class CloMultiChannelDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public CloMultiChannelDataHandler(CloMultiChannelViewModel model)
        : base(model, FeatureSet.CloMultiChannel)
    {
    }

    private CloMultiChannelViewModelData ModelData => (CloMultiChannelViewModelData)Model;

    private CloMultiChannelViewModelData TempModelData => (CloMultiChannelViewModelData)TempModel;

    private CloMultiChannelScript MultiChannelScript => (CloMultiChannelScript)Script;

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
            var activeChannels = new DataTable(FeatureSet.CloMultiChannel.NumberOfActiveChannels);
            activeChannels.Columns.Add(FeatureSet.CloMultiChannel.NumberOfActiveChannels, typeof(byte));
            activeChannels.Rows.Add(ModelData.NumberOfActiveChannels.Value);
            data.ItemData.Add(activeChannels.TableName, new FeatureItemData { ItemName = activeChannels.TableName, FeatureData = activeChannels });

            foreach (var channel in CloMultiChannelScript.ChannelNames)
            {
                data.ItemData.Add(channel, new FeatureItemData { ItemName = channel, FeatureData = GetScheduleTable(ModelData, channel) });
            }
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.CloMultiChannel.NumberOfActiveChannels) || !CloMultiChannelScript.ChannelNames.All(data.ItemData.ContainsKey))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
            return null;
        }

        // Loads into a clone, so the current model stays as it is unless the caller takes it.
        var model = (CloMultiChannelViewModelData)ModelData.Clone();
        if (allowLoadingConfiguration)
        {
            SetModelFromTables(model, name => data.ItemData[name].FeatureData, CloMultiChannelScript.ChannelNames.Length);
        }

        model.Validate();
        return model;
    }

    public override void ReadEnabled()
    {
        ExecuteReadWriteFunction(() => MultiChannelScript.QueueReadEnabled(ReadNode), FeatureSet.Clo.Enabled);
    }

    public override void WriteEnabled()
    {
        ExecuteReadWriteFunction(() => MultiChannelScript.QueueWriteEnabled(ModelData.FeatureEnabled, WriteNode), FeatureSet.Clo.Enabled);
    }

    public override void ReadConfiguration()
    {
        ExecuteReadWriteFunction(() => MultiChannelScript.QueueReadValues(ReadNode, ModelData.NumberOfChannels), FeatureSet.CloMultiChannel.Values);
    }

    /// <summary>
    /// Writes the number of active channels and the schedules of the node's channels.
    /// </summary>
    public override void WriteConfiguration()
    {
        var channels = new List<List<CloScene>>();
        foreach (var channel in CloMultiChannelScript.ChannelNames.Take(ModelData.NumberOfChannels))
        {
            channels.Add(GetScheduleTable(ModelData, channel).Rows.Cast<DataRow>()
                .Select(row => new CloScene((int)row[FeatureSet.Clo.BurningTime], (int)row[FeatureSet.Clo.DimLevel])).ToList());
        }

        ExecuteReadWriteFunction(() => MultiChannelScript.QueueWriteValues(ModelData.NumberOfActiveChannels.Value, channels, ModelData.NumberOfChannels, WriteNode), FeatureSet.CloMultiChannel.Values);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.Clo.Enabled)
        {
            TempModelData.FeatureEnabled = (bool)Script.GetData(featureName).Rows[0][FeatureSet.Clo.Enabled];
        }
        else if (featureName == FeatureSet.CloMultiChannel.Values)
        {
            SetModelFromTables(TempModelData, Script.GetData, TempModelData.NumberOfChannels);
        }
    }

    /// <summary>
    /// One row per scene: the working hours as a number of steps, and the dim level.
    /// </summary>
    private static DataTable GetScheduleTable(CloMultiChannelViewModelData model, string channel)
    {
        var table = new DataTable(channel);
        table.Columns.Add(FeatureSet.Clo.BurningTime, typeof(int));
        table.Columns.Add(FeatureSet.Clo.DimLevel, typeof(int));
        foreach (var scene in ((ContainerParameter<CLOScene>)model.Parameters[channel]).Parameters)
        {
            table.Rows.Add(scene.WorkingHours.Value / model.StepValue, scene.DimLevel.Value);
        }

        return table;
    }

    /// <summary>
    /// Takes the number of active channels and rebuilds the schedules of the first channels from
    /// their tables; a node only answers for the channels it has.
    /// </summary>
    private static void SetModelFromTables(CloMultiChannelViewModelData model, System.Func<string, DataTable> tables, int numberOfChannels)
    {
        model.NumberOfActiveChannels.Value = (byte)tables(FeatureSet.CloMultiChannel.NumberOfActiveChannels).Rows[0][FeatureSet.CloMultiChannel.NumberOfActiveChannels];
        foreach (var channel in CloMultiChannelScript.ChannelNames.Take(numberOfChannels))
        {
            var schedule = (ContainerParameter<CLOScene>)model.Parameters[channel];
            schedule.Parameters.Clear();
            foreach (DataRow row in tables(channel).Rows)
            {
                var scene = new CLOScene(model.StepValue, model.MaxBurningHours, model.MaxDimLevel);
                scene.WorkingHours.Value = (int)row[FeatureSet.Clo.BurningTime] * model.StepValue;
                scene.DimLevel.Value = (int)row[FeatureSet.Clo.DimLevel];
                schedule.Parameters.Add(scene);
            }
        }
    }
}
