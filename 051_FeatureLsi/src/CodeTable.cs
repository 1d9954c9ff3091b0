using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureLsi;
using static Utility.FeatureSet;

/// <summary>
/// Moves the light-sensor settings between the model, the device script and feature files. Every
/// setting is its own item, and so is the enabled flag where the model has one.
/// </summary>
internal class CodeTable : FeatureDataHandlerBase, IFileDataHandler
{
    public CodeTable(FeatureViewModel viewModel) : base(viewModel, Lsi)
    {
    }

    private LsiViewModelData LsiModel => (LsiViewModelData)Model;

    private LightingSettingsScript LsiScript => (LightingSettingsScript)Script;

    /// <summary>
    /// The settings of the model by item name, in the order they are read and written.
    /// </summary>
    private static Dictionary<string, Parameter> Items(LsiViewModelData model)
    {
        return new Dictionary<string, Parameter>
        {
            { Lsi.Mode, model.Mode },
            { Lsi.ActiveDimLevel, model.ActiveDimLevel },
            { Lsi.InactiveDimLevel, model.InactiveDimLevel },
            { Lsi.Polarity, model.Polarity },
            { Lsi.FadeOnTime, model.FadeOnTime },
            { Lsi.HoldOffDelay, model.HoldOffDelay },
            { Lsi.FadeOffTime, model.FadeOffTime },
            { Lsi.SwitchOffDelay, model.SwitchOffDelay },
            { Lsi.EnableOutputOff, model.EnableOutputOff }
        };
    }

    #region IFileDataHandler

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// Files before version 2 hold the dim levels as percentages (doubles), as the conversion to
    /// version 2 reads them.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        if (!Model.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
            return data;
        }

        if (!allowSaving)
            return data;

        if (Model.HasEnabled)
            AddItem(data, Lsi.Enabled, typeof(bool), Model.FeatureEnabled);
        foreach (var item in Items(LsiModel))
        {
            var percentage = Model.FeatureVersion < 2 && (item.Key == Lsi.ActiveDimLevel || item.Key == Lsi.InactiveDimLevel);
            AddItem(data, item.Key, percentage ? typeof(double) : item.Value.Value.GetType(), item.Value.Value);
        }
        return data;
    }

    /// <summary>
    /// Converts the data to the model's version first, then loads it into a clone of the model.
    /// Returns null, after an error message, when it cannot be converted or an item is missing.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        IFeatureConversion converter = new FeatureDataConverter();
        if (!converter.ConversionPossible(data, Model.FeatureVersion))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion));
            return null;
        }

        var model = (LsiViewModelData)LsiModel.Clone();
        var items = Items(model);
        try
        {
            converter.ConvertData(data, Model.FeatureVersion, new List<string>());
            if (items.Keys.Any(key => !data.ItemData.ContainsKey(key)) ||
                Model.HasEnabled && !data.ItemData.ContainsKey(Lsi.Enabled))
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
                return null;
            }

            if (Model.HasEnabled && allowLoadingEnabled)
                model.FeatureEnabled = (bool)ItemValue(data, Lsi.Enabled);

            if (allowLoadingConfiguration)
            {
                model.SuspendEvents();
                foreach (var item in items)
                    item.Value.Value = ItemValue(data, item.Key);
                model.ResumeEvents();
            }
        }
        catch (Exception)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId));
            return null;
        }

        model.Validate();
        return model;
    }

    #endregion

    #region Device

    public override void ReadEnabled()
    {
        if (Model.HasEnabled)
            ExecuteReadWriteFunction(() => LsiScript.ResetEnabled(ReadNode), Lsi.Enabled);
    }

    public override void WriteEnabled()
    {
        if (Model.HasEnabled)
            ExecuteReadWriteFunction(() => LsiScript.SetEnabled(Model.FeatureEnabled, WriteNode), Lsi.Enabled);
    }

    public override void ReadConfiguration()
    {
        var script = LsiScript;
        var reads = new Dictionary<string, Action<NetworkLayout.NetworkNode>>
        {
            { Lsi.Mode, script.ResetMode },
            { Lsi.ActiveDimLevel, script.ResetActiveDimLevel },
            { Lsi.InactiveDimLevel, script.ResetInactiveDimLevel },
            { Lsi.Polarity, script.ResetPolarity },
            { Lsi.FadeOnTime, script.ResetFadeOnTime },
            { Lsi.HoldOffDelay, script.ResetHoldOffDelay },
            { Lsi.FadeOffTime, script.ResetFadeOffTime },
            { Lsi.SwitchOffDelay, script.ResetSwitchOffDelay },
            { Lsi.EnableOutputOff, script.ResetEnableOutputOff }
        };
        foreach (var read in reads)
            ExecuteReadWriteFunction(() => read.Value(ReadNode), read.Key);
    }

    /// <summary>
    /// The values are taken from the model when the write is asked for.
    /// </summary>
    public override void WriteConfiguration()
    {
        var script = LsiScript;
        var model = LsiModel;
        ExecuteReadWriteFunction(() => script.SetMode(model.Mode.Value, WriteNode), Lsi.Mode);
        ExecuteReadWriteFunction(() => script.SetActiveDimLevel(model.ActiveDimLevel.Value, WriteNode), Lsi.ActiveDimLevel);
        ExecuteReadWriteFunction(() => script.SetInactiveDimLevel(model.InactiveDimLevel.Value, WriteNode), Lsi.InactiveDimLevel);
        ExecuteReadWriteFunction(() => script.SetPolarity(model.Polarity.Value, WriteNode), Lsi.Polarity);
        ExecuteReadWriteFunction(() => script.SetFadeOnTime(model.FadeOnTime.Value, WriteNode), Lsi.FadeOnTime);
        ExecuteReadWriteFunction(() => script.SetHoldOffDelay(model.HoldOffDelay.Value, WriteNode), Lsi.HoldOffDelay);
        ExecuteReadWriteFunction(() => script.SetFadeOffTime(model.FadeOffTime.Value, WriteNode), Lsi.FadeOffTime);
        ExecuteReadWriteFunction(() => script.SetSwitchOffDelay(model.SwitchOffDelay.Value, WriteNode), Lsi.SwitchOffDelay);
        ExecuteReadWriteFunction(() => script.SetEnableOutputOff(model.EnableOutputOff.Value, WriteNode), Lsi.EnableOutputOff);
    }

    /// <summary>
    /// Copies the item the script has read into the temp model.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        var value = Script.GetData(featureName).Rows[0][featureName];
        if (featureName == Lsi.Enabled)
            TempModel.FeatureEnabled = (bool)value;
        else
            Items((LsiViewModelData)TempModel)[featureName].Value = value;
    }

    #endregion

    private static void AddItem(FeatureData data, string name, Type type, object value)
    {
        var table = new DataTable(name);
        table.Columns.Add(name, type);
        table.Rows.Add(value);
        data.ItemData.Add(name, new FeatureItemData { ItemName = name, FeatureData = table });
    }

    private static object ItemValue(FeatureData data, string name)
    {
        return data.ItemData[name].FeatureData.Rows[0][name];
    }
}
