using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureCorridor;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Moves the corridor settings between the model, the device scripts and feature files. Every
/// setting is its own item; the fade delay is there when the model has it, the enabled flag when
/// the model has one.
/// </summary>
internal class CorridorDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public CorridorDataHandler(CorridorViewModel viewModel) : base(viewModel, FeatureSet.CorridorMode)
    {
    }

    private CorridorViewModelData CorridorModel => (CorridorViewModelData)Model;

    private CorridorViewModelData CorridorTempModel => (CorridorViewModelData)TempModel;

    /// <summary>
    /// The configuration items of the model, name and parameter; the fade delay only where asked.
    /// </summary>
    private static List<KeyValuePair<string, Parameter<int>>> Items(CorridorViewModelData model, bool withFadeDelayTime)
    {
        var items = new List<KeyValuePair<string, Parameter<int>>>
        {
            new KeyValuePair<string, Parameter<int>>(FeatureSet.CorridorMode.NormalLevel, model.NormalLevel),
            new KeyValuePair<string, Parameter<int>>(FeatureSet.CorridorMode.BackgroundLevel, model.BackGroundLevel),
            new KeyValuePair<string, Parameter<int>>(FeatureSet.CorridorMode.FadeTime, model.FadeTime),
            new KeyValuePair<string, Parameter<int>>(FeatureSet.CorridorMode.ProlongTime, model.ProlongTime),
            new KeyValuePair<string, Parameter<int>>(FeatureSet.CorridorMode.ActivationTime, model.ActivationTime)
        };
        if (withFadeDelayTime)
            items.Add(new KeyValuePair<string, Parameter<int>>(FeatureSet.CorridorMode.FadeDelayTime, model.FadeDelayTime));
        return items;
    }

    #region IFileDataHandler

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        if (!CorridorModel.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
            return data;
        }

        if (!allowSaving)
            return data;

        if (Model.HasEnabled)
            AddItem(data, FeatureSet.CorridorMode.Enabled, typeof(bool), Model.FeatureEnabled);
        foreach (var item in Items(CorridorModel, CorridorModel.HasFadeDelayTime))
            AddItem(data, item.Key, typeof(int), item.Value.Value);
        return data;
    }

    /// <summary>
    /// Converts the data to the model's version first, then loads it into a clone of the model.
    /// Returns null, after an error message, when it cannot be converted or an item is missing.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        IFeatureConversion converter = new CorridorFeatureConverter();
        if (!converter.ConversionPossible(data, Model.FeatureVersion))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion));
            return null;
        }

        try
        {
            converter.ConvertData(data, Model.FeatureVersion, new List<string>());
        }
        catch (Exception)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId));
            return null;
        }

        var model = (CorridorViewModelData)CorridorModel.Clone();
        var items = Items(model, model.HasFadeDelayTime);
        if (items.Any(item => !data.ItemData.ContainsKey(item.Key)) ||
            Model.HasEnabled && !data.ItemData.ContainsKey(FeatureSet.CorridorMode.Enabled))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
            return null;
        }

        if (Model.HasEnabled && allowLoadingEnabled)
            model.FeatureEnabled = ItemValue<bool>(data, FeatureSet.CorridorMode.Enabled);

        if (allowLoadingConfiguration)
        {
            model.SuspendEvents();
            foreach (var item in items)
                item.Value.Value = ItemValue<int>(data, item.Key);
            model.ResumeEvents();
        }

        model.Validate();
        return model;
    }

    #endregion

    #region Device

    public override void ReadEnabled()
    {
        if (Script is CorridorEnabledFeature script)
            ExecuteReadWriteFunction(() => script.RefreshEnabled(ReadNode), FeatureSet.CorridorMode.Enabled);
    }

    public override void WriteEnabled()
    {
        if (Script is CorridorEnabledFeature script)
        {
            var enabled = Model.FeatureEnabled;
            ExecuteReadWriteFunction(() => script.SetEnabled(enabled, WriteNode), FeatureSet.CorridorMode.Enabled);
        }
    }

    public override void ReadConfiguration()
    {
        var script = (CorridorModeScript)Script;
        ExecuteReadWriteFunction(() => script.ScheduleNormalLevelReset(ReadNode), FeatureSet.CorridorMode.NormalLevel);
        ExecuteReadWriteFunction(() => script.ScheduleBackgroundLevelReset(ReadNode), FeatureSet.CorridorMode.BackgroundLevel);
        ExecuteReadWriteFunction(() => script.ScheduleFadeTimeReset(ReadNode), FeatureSet.CorridorMode.FadeTime);
        ExecuteReadWriteFunction(() => script.ScheduleProlongTimeReset(ReadNode), FeatureSet.CorridorMode.ProlongTime);
        ExecuteReadWriteFunction(() => script.ScheduleActivationTimeReset(ReadNode), FeatureSet.CorridorMode.ActivationTime);
        if (Script is CorridorFadeDelayFeature fadeDelayScript)
            ExecuteReadWriteFunction(() => fadeDelayScript.RefreshFadeDelayTime(ReadNode), FeatureSet.CorridorMode.FadeDelayTime);
    }

    /// <summary>
    /// The values are taken from the model when the write is asked for.
    /// </summary>
    public override void WriteConfiguration()
    {
        var script = (CorridorModeScript)Script;
        var model = CorridorModel;
        var normalLevel = model.NormalLevel.Value;
        var backgroundLevel = model.BackGroundLevel.Value;
        var fadeTime = model.FadeTime.Value;
        var prolongTime = model.ProlongTime.Value;
        var activationTime = model.ActivationTime.Value;
        var fadeDelayTime = model.FadeDelayTime.Value;
        ExecuteReadWriteFunction(() => script.QueueNormalLevel(normalLevel, WriteNode), FeatureSet.CorridorMode.NormalLevel);
        ExecuteReadWriteFunction(() => script.QueueBackgroundLevel(backgroundLevel, WriteNode), FeatureSet.CorridorMode.BackgroundLevel);
        ExecuteReadWriteFunction(() => script.QueueFadeTime(fadeTime, WriteNode), FeatureSet.CorridorMode.FadeTime);
        ExecuteReadWriteFunction(() => script.QueueProlongTime(prolongTime, WriteNode), FeatureSet.CorridorMode.ProlongTime);
        ExecuteReadWriteFunction(() => script.QueueActivationTime(activationTime, WriteNode), FeatureSet.CorridorMode.ActivationTime);
        if (Script is CorridorFadeDelayFeature fadeDelayScript)
            ExecuteReadWriteFunction(() => fadeDelayScript.SetFadeDelayTime(fadeDelayTime, WriteNode), FeatureSet.CorridorMode.FadeDelayTime);
    }

    /// <summary>
    /// Copies the item the script has read into the temp model.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        var rows = Script.GetData(featureName).Rows;
        if (featureName == FeatureSet.CorridorMode.Enabled)
        {
            CorridorTempModel.FeatureEnabled = rows[0].Field<bool>(featureName);
            return;
        }

        var item = Items(CorridorTempModel, true).First(i => i.Key == featureName);
        item.Value.Value = rows[0].Field<int>(featureName);
    }

    #endregion

    private static void AddItem(FeatureData data, string name, Type type, object value)
    {
        var table = new DataTable(name);
        table.Columns.Add(name, type);
        table.Rows.Add(value);
        data.ItemData.Add(name, new FeatureItemData { ItemName = name, FeatureData = table });
    }

    private static T ItemValue<T>(FeatureData data, string name)
    {
        return (T)data.ItemData[name].FeatureData.Rows[0][name];
    }
}
