/*
 * Moves MTP indoor settings between the view model, saved files and the controller. GetFeatureData
 * stores the model as a Values table plus a separate LED light engines item. SetFeatureData first
 * has the converter bring the data to the model's feature version, then loads it into a validated
 * clone. Read methods start script reads tagged with feature names, and HandleFeatureDataReceived
 * stores each named result in TempModel, while Write methods send Model values through the script.
 * Optional capabilities are detected by casting the script to EnabledFeature, ResistanceFeature or
 * NtcSettingFeature, and NTC choices are mapped between view-model options and the controller's
 * NtcSetting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureMtpIndoor;
using Utility;

internal class MtpIndoorDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public MtpIndoorDataHandler(MTPIndoorViewModel model, IFeatures featureset)
        : base(model, featureset)
    {
    }

    /// <summary>
    /// Typed views of the base models, and the casts throw if the base holds another model type.
    /// Model supplies the values that are saved and written, and TempModel receives the values read
    /// from the controller.
    /// </summary>
    private MTPIndoorViewModelData Model
    {
        get { return (MTPIndoorViewModelData)base.Model; }
    }

    private MTPIndoorViewModelData TempModel
    {
        get { return (MTPIndoorViewModelData)base.TempModel; }
    }

    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The returned data always carries id, extension and version. Items are added here only
        // for a valid model with allowSaving set; otherwise the data is returned without items.
        var data = new FeatureData(this.FeatureId, base.Model.FeatureIdExtension, Model.FeatureVersion);

        if (!base.Model.IsValid)
        {
            this.InvokeErrorMessage(
                string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId), null);
            return data;
        }

        if (allowSaving)
        {
            // The column order in GetConfigDataTable must match the value order in
            // AddTempValuesToConfigTable, because the row is added by position.
            var configTable = this.GetConfigDataTable();
            this.AddTempValuesToConfigTable(configTable);

            var configItemData = new FeatureItemData { ItemName = FeatureSet.MtpIndoor.Values, FeatureData = configTable };
            data.ItemData.Add(configItemData.ItemName, configItemData);

            // The LED state goes into its own single-column item named LedLightEnginesEnabled, the
            // same item the converter adds for version 4 and SetFeatureData reads back.
            if (Model.HasLedLightEngines)
            {
                var ledTable = new DataTable(FeatureSet.MtpIndoor.LedLightEnginesEnabled);
                ledTable.Columns.Add(FeatureSet.MtpIndoor.LedLightEnginesEnabled, typeof(bool));
                ledTable.Rows.Add(Model.LightEnginesEnabled.Value);

                var ledItemData = new FeatureItemData
                    {
                        ItemName = FeatureSet.MtpIndoor.LedLightEnginesEnabled,
                        FeatureData = ledTable
                    };
                data.ItemData.Add(ledItemData.ItemName, ledItemData);
            }
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Incoming data is converted in place to the current model's version before any table is
        // read, so its columns match that version. A conversion that is impossible or throws
        // reports an error and returns null.
        int loadedVersion = this.Model.FeatureVersion;
        IFeatureConversion conversion = new MtpIndoorFeatureConverter();

        if (conversion.ConversionPossible(data, loadedVersion))
        {
            var conversionResults = new List<string>();

            try
            {
                conversion.ConvertData(data, loadedVersion, conversionResults);
            }
            catch (Exception)
            {
                base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
                return null;
            }
        }
        else
        {
            base.InvokeErrorMessage(
                string.Format(
                    FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion),
                null);
            return null;
        }

        if (data.ItemData.ContainsKey(FeatureSet.MtpIndoor.Values))
        {
            // The work is done on a clone, so the handler's Model stays unchanged and the caller
            // gets the loaded copy. Without allowLoadingConfiguration the clone is only validated
            // and returned, and data lacking the Values item yields null.
            var model = (MTPIndoorViewModelData)base.Model.Clone();

            if (allowLoadingConfiguration)
            {
                var itemData = data.ItemData[FeatureSet.MtpIndoor.Values];

                var configTable = itemData.FeatureData;
                // Values come from the first row only, and the int casts unbox, so each column
                // must hold an int.
                model.Schedule.RStartDim.Value = (int)configTable.Rows[0]["RStartDim"];
                model.Schedule.DimLevel.Value = (int)configTable.Rows[0]["DimLevel"];
                model.Schedule.RStopDim.Value = (int)configTable.Rows[0]["RStopDim"];

                // The turn-off value is only loaded for models with a turn-off point
                if (model.HasTurnOffPoint.Value)
                {
                    model.Schedule.RTurnOff.Value = (int)configTable.Rows[0]["RTurnOff"];
                }
                model.BetaValue.Value = (int)configTable.Rows[0]["BetaValue"];
                model.ResistanceValue.Value = (int)configTable.Rows[0]["ResistanceValue"];

                // Older files may lack the FeatureEnabled column, so it is read only when loading
                // it is allowed, it is present and the model supports enabling.
                if (allowLoadingEnabled && model.HasEnabled && configTable.Columns.Contains("FeatureEnabled"))
                {
                    model.FeatureEnabled = (bool)configTable.Rows[0]["FeatureEnabled"];
                }

                // The stored setting name is resolved to an entry of the available resistances and
                // kept as its position in that list.
                var resistance = this.GetNtcSettingAndResistance(configTable);
                model.SelectedResistanceIndex.Value = Model.AvailableResistances.IndexOf(resistance);

                // The LED flag is read only when the model supports LED engines and the data
                // carries that item, as converted version 4 data does.
                if (model.HasLedLightEngines && data.ItemData.ContainsKey(FeatureSet.MtpIndoor.LedLightEnginesEnabled))
                {
                    var ledTable = data.ItemData[FeatureSet.MtpIndoor.LedLightEnginesEnabled];
                    model.LightEnginesEnabled.Value = (bool)ledTable.FeatureData.Rows[0][FeatureSet.MtpIndoor.LedLightEnginesEnabled];
                }
            }

            model.Validate();
            return model;
        }
        return null;
    }

    public override void ReadEnabled()
    {
        // Only a script that is an EnabledFeature can read the enabled state; for any other script
        // this does nothing.
        var mtpScriptV3 = this.Script as EnabledFeature;

        if (mtpScriptV3 != null)
        {
            this.ExecuteReadWriteFunction(() => mtpScriptV3.ReadEnabled(this.ReadNode), FeatureSet.MtpIndoor.Enabled);
        }
    }

    public override void ReadConfiguration()
    {
        // The direct cast needs an MtpIndoorScript and throws otherwise. Each read is tagged with
        // a feature name that HandleFeatureDataReceived branches on, so those names must stay in
        // step.
        var mtpScript = (MtpIndoorScript)this.Script;

        this.ExecuteReadWriteFunction(
            () => mtpScript.ClearAndReadTempValues(this.ReadNode), FeatureSet.MtpIndoor.TempValues);

        this.ExecuteReadWriteFunction(
            () => mtpScript.ClearAndReadDimLevel(this.ReadNode), FeatureSet.MtpIndoor.DimLevel);

        // Resistance and NTC reads are added only when the script type supports them.
        var mtpScriptV2 = mtpScript as ResistanceFeature;

        if (mtpScriptV2 != null)
        {
            this.ExecuteReadWriteFunction(
                () => mtpScriptV2.ReadResistance(this.ReadNode), FeatureSet.MtpIndoor.Resistance);
        }

        var mtpScriV4 = mtpScript as NtcSettingFeature;

        if (mtpScriV4 != null)
        {
            this.ExecuteReadWriteFunction(
                () => mtpScriV4.ReadNtcSettings(this.ReadNode), FeatureSet.MtpIndoor.SelectedNtcSetting);
        }
    }

    public override void WriteEnabled()
    {
        var mtpScriptV3 = this.Script as EnabledFeature;

        if (mtpScriptV3 != null)
        {
            this.ExecuteReadWriteFunction(
                () => mtpScriptV3.WriteEnabled(this.Model.FeatureEnabled, this.WriteNode),
                FeatureSet.MtpIndoor.Enabled);
        }
    }

    public override void WriteConfiguration()
    {
        var mtpScript = (MtpIndoorScript)this.Script;
        // Values are copied to locals before the lambdas are built, so each write sends what Model
        // held at this point.
        var dimStart = this.Model.Schedule.RStartDim.Value;
        var dimStop = this.Model.Schedule.RStopDim.Value;
        var switchOff = this.Model.Schedule.RTurnOff.Value;
        var dimLevel = this.Model.Schedule.DimLevel.Value;

        // With a turn-off point the three-value range is written, otherwise only start and stop;
        // both writes are tagged TempValues.
        if (this.Model.HasTurnOffPoint.Value)
        {
            this.ExecuteReadWriteFunction(
                () => mtpScript.UpdateDimRangeWithSwitch(dimStart, dimStop, switchOff, this.WriteNode),
                FeatureSet.MtpIndoor.TempValues);
        }
        else
        {
            this.ExecuteReadWriteFunction(
                () => mtpScript.UpdateDimRange(dimStart, dimStop, this.WriteNode),
                FeatureSet.MtpIndoor.TempValues);
        }

        this.ExecuteReadWriteFunction(
            () => mtpScript.UpdateDimLevel(dimLevel, this.WriteNode),
            FeatureSet.MtpIndoor.DimLevel);

        var mtpScriptV2 = this.Script as ResistanceFeature;

        if (mtpScriptV2 != null)
        {
            var resistance = this.Model.ResistanceValue.Value;
            var betaValue = this.Model.BetaValue.Value;
            this.ExecuteReadWriteFunction(
                () => mtpScriptV2.WriteResistance(resistance, betaValue, this.WriteNode),
                FeatureSet.MtpIndoor.Resistance);
        }

        var mtpScriptV4 = mtpScript as NtcSettingFeature;

        if (mtpScriptV4 != null)
        {
            // Only the upper bound is checked. An index equal to the list count is what
            // SetNtcSetting stores when no entry matches, and such an index stops the write here:
            // with 4 entries, index 4 throws.
            if (this.Model.SelectedResistanceIndex.Value >= this.Model.AvailableResistances.Count)
            {
                throw new ArgumentOutOfRangeException(Strings.LocalizedText21);
            }

            var constSelectedResistanceSetting = this.Model.AvailableResistances[this.Model.SelectedResistanceIndex.Value].Name;
            // Enabled LED light engines override the chosen resistance option.
            var selectedsetting = this.GetNtcSetting(constSelectedResistanceSetting, this.Model.LightEnginesEnabled.Value);

            this.ExecuteReadWriteFunction(
                () => mtpScriptV4.WriteNtcSetting(selectedsetting, this.WriteNode),
                FeatureSet.MtpIndoor.SelectedNtcSetting);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Results go into TempModel, not Model, and always come from the first row of the returned
        // table.
        var data = this.Script.GetData(featureName);

        if (featureName == FeatureSet.MtpIndoor.TempValues)
        {
            this.TempModel.Schedule.RStartDim.Value = data.Rows[0].Field<int>("RStartDim");
            this.TempModel.Schedule.RStopDim.Value = data.Rows[0].Field<int>("RStopDim");

            // A turn-off value from the controller is ignored if the model does not support it
            if (this.Model.HasTurnOffPoint.Value)
            {
                this.TempModel.Schedule.RTurnOff.Value = data.Rows[0].Field<int>("RTurnOff");
            }
        }
        else if (featureName == FeatureSet.MtpIndoor.DimLevel)
        {
            this.TempModel.Schedule.DimLevel.Value = data.Rows[0].Field<int>(FeatureSet.MtpIndoor.DimLevel);
        }
        else if (featureName == FeatureSet.MtpIndoor.Resistance)
        {          
            this.TempModel.BetaValue.Value = data.Rows[0].Field<int>(FeatureSet.MtpIndoor.BetaValue);
            this.TempModel.ResistanceValue.Value = data.Rows[0].Field<int>(FeatureSet.MtpIndoor.ResistanceValue);
        }
        else if (featureName == FeatureSet.MtpIndoor.Enabled)
        {
            this.TempModel.FeatureEnabled = data.Rows[0].Field<bool>(FeatureSet.MtpIndoor.Enabled);
        }
        else if (featureName == FeatureSet.MtpIndoor.SelectedNtcSetting)
        {
            // SetNtcSetting splits the NTC value into the LED flag and the resistance index on
            // TempModel.
            var selectedSetting = data.Rows[0].Field<NtcSetting>(FeatureSet.MtpIndoor.SelectedNtcSetting);

            this.SetNtcSetting(selectedSetting, this.TempModel);
        }
    }

    private DataTable GetConfigDataTable()
    {
        // Defines the saved Values layout. FeatureEnabled exists only for models with HasEnabled,
        // which is why SetFeatureData checks for that column.
        var table = new DataTable();

        table.Columns.Add("DimLevel", typeof(int));
        table.Columns.Add("RStartDim", typeof(int));
        table.Columns.Add("RStopDim", typeof(int));
        table.Columns.Add("RTurnOff", typeof(int));
        table.Columns.Add("ResistanceValue", typeof(int));
        table.Columns.Add("BetaValue", typeof(int));

        if (this.Model.HasEnabled)
        {
            table.Columns.Add("FeatureEnabled", typeof(bool)); 
        }

        table.Columns.Add("SelectedResistanceSetting", typeof(string));

        return table;
    }

    private void AddTempValuesToConfigTable(DataTable table)
    {
        // Despite the method name, the values come from Model, in the exact column order of
        // GetConfigDataTable. RTurnOff is saved even when the model has no turn-off point.
        var row = new List<object>
                      {
                          this.Model.Schedule.DimLevel.Value,
                          this.Model.Schedule.RStartDim.Value,
                          this.Model.Schedule.RStopDim.Value,
                          this.Model.Schedule.RTurnOff.Value,
                          this.Model.ResistanceValue.Value,
                          this.Model.BetaValue.Value
                      };

        if (this.Model.HasEnabled)
        {
            row.Add(this.Model.FeatureEnabled);
        }

        // The selected index must be a valid position in AvailableResistances, or the list indexer
        // throws. The option is saved by its enum name through ToString, which
        // GetNtcSettingAndResistance parses back.
        var selectedResistanceSetting = this.Model.AvailableResistances[this.Model.SelectedResistanceIndex.Value].Name;
        row.Add(selectedResistanceSetting.ToString());

        table.Rows.Add(row.ToArray());
    }

    private MtpIndoorResistance GetNtcSettingAndResistance(DataTable table)
    {
        MTPIndoorViewModelData.NtcOptions option;

        try
        {
            // Enum.Parse throws ArgumentException for a name not in NtcOptions, which falls back
            // to Custom with an error message. A numeric string such as "7" parses to value 7 even
            // if undefined, and then matches no entry below.
            option = (MTPIndoorViewModelData.NtcOptions)Enum.Parse(typeof(MTPIndoorViewModelData.NtcOptions), (string)table.Rows[0]["SelectedResistanceSetting"]);
        }
        catch (ArgumentException)
        {
            this.InvokeErrorMessage(Strings.LocalizedText01, null);
            option = MTPIndoorViewModelData.NtcOptions.Custom;
        }

        // SingleOrDefault returns null when this model does not offer the option, and throws if
        // several entries share the name. A missing option also falls back to the Custom entry,
        // which is itself null if Custom is not offered.
        var selectedResistance = this.Model.AvailableResistances.SingleOrDefault(x => x.Name == option);

        if (selectedResistance == null)
        {
            this.InvokeErrorMessage(Strings.LocalizedText01, null);
            selectedResistance = this.Model.AvailableResistances.SingleOrDefault(x => x.Name == MTPIndoorViewModelData.NtcOptions.Custom);
        }

        return selectedResistance;
    }

    private NtcSetting GetNtcSetting(MTPIndoorViewModelData.NtcOptions selectedOption, bool ledLightEnginesEnabled)
    {
        // LED light engines take precedence, so the selected option is ignored while they are
        // enabled.
        if (ledLightEnginesEnabled)
        {
            return NtcSetting.LedLightEnignes;
        }

        // Each listed NtcOptions value maps to the NtcSetting of the same name, and any other
        // value throws.
        switch (selectedOption)
        {
            case MTPIndoorViewModelData.NtcOptions.Custom:
                return NtcSetting.Custom;
            case MTPIndoorViewModelData.NtcOptions.Ntc1:
                return NtcSetting.Ntc1;
            case MTPIndoorViewModelData.NtcOptions.Ntc2:
                return NtcSetting.Ntc2;
            case MTPIndoorViewModelData.NtcOptions.Ntc3:
                return NtcSetting.Ntc3;
            default:
                throw new ArgumentOutOfRangeException(Strings.LocalizedText08);
        }
    }

    private void SetNtcSetting(NtcSetting selectedSetting, MTPIndoorViewModelData model)
    {            
        // LED light engines only set the flag and leave the resistance index unchanged.
        if (selectedSetting == NtcSetting.LedLightEnignes)
        {
            model.LightEnginesEnabled.Value = true;
            return;
        }

        model.LightEnginesEnabled.Value = false;

        MTPIndoorViewModelData.NtcOptions selectedOption;
        switch (selectedSetting)
        {
            // An Unknown setting from the controller is shown as Custom.
            case NtcSetting.Custom:
            case NtcSetting.Unknown:
                selectedOption = MTPIndoorViewModelData.NtcOptions.Custom;
                break;
            case NtcSetting.Ntc1:
                selectedOption = MTPIndoorViewModelData.NtcOptions.Ntc1;
                break;
            case NtcSetting.Ntc2:
                selectedOption = MTPIndoorViewModelData.NtcOptions.Ntc2;
                break;
            case NtcSetting.Ntc3:
                selectedOption = MTPIndoorViewModelData.NtcOptions.Ntc3;
                break;
            case NtcSetting.LedLightEnignes:
                throw new ArgumentOutOfRangeException(Strings.LocalizedText08);
            default:
                throw new ArgumentOutOfRangeException(Strings.LocalizedText08);
        }

        // The lookup searches the handler's Model list, while the fallback is the count of the
        // target model's list, one past its end. WriteConfiguration rejects that index.
        var selectedResistance = this.Model.AvailableResistances.SingleOrDefault(x => x.Name == selectedOption);

        model.SelectedResistanceIndex.Value = selectedResistance != null
                                                  ? this.Model.AvailableResistances.IndexOf(selectedResistance)
                                                  : model.AvailableResistances.Count;
    }
}
