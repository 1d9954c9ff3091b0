/*
 * Converts the minimum dim level feature between three forms: the view model, a saved FeatureData
 * record of named single-row DataTables, and read and write calls against the device script.
 * GetFeatureData always writes the min dim level item and adds the enabled, curve selection and
 * dim-to-off items only when the preset model supports them. SetFeatureData runs the version
 * converter, rejects unusable data, and fills a clone of the presets, so a failed load leaves the
 * presets as they were. Values read back from the device arrive in HandleFeatureDataReceived and
 * go into the temp model, not the presets. Fade times are saved to files as text labels from
 * FadeTimeDefaults, but the device sends and receives them as byte keys.
 */
using System;
using Utility;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using System.Data;
using FeatureGenerics.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using FeatureMinDimLevel1To10V;

class MinDimLevelDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public MinDimLevelDataHandler(MinDimLevel1To10VViewModel model)
        : base(model, FeatureSet.MinDimLevelOneToTenVolt)
    {

    }

    /// <summary>
    /// Typed view of the base Model; the cast throws InvalidCastException if Model is any other
    /// type.
    /// </summary>
    private MinDimLevel1To10VViewModelData Presets
    {
        get { return (MinDimLevel1To10VViewModelData)Model; }
    }

    /// <summary>
    /// Typed view of TempModel, which receives the values read back from the device rather than the
    /// presets the user edits.
    /// </summary>
    private MinDimLevel1To10VViewModelData DefaultsOrCurrent
    {
        get { return (MinDimLevel1To10VViewModelData)TempModel; }
    }



    /// <summary>
    /// Returns if the data of the feature is valid and can be saved.
    /// </summary>
    /// <returns></returns>
    public bool IsDataValidForSaving()
    {
        // Presets is the same object cast to its concrete type, so this is the same check
        // GetFeatureData runs before saving.
        return Model.IsValid;
    }

    /// <summary>
    /// Generates the data of the feature to save it.
    /// </summary>
    /// <returns></returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        #region Validation

        // An invalid model still returns a record, with no items in it, so the caller gets an
        // empty FeatureData rather than null.
        if (!Presets.IsValid)
        {
            string error = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(error, null);
            return data;
        }

        #endregion

        #region Enabled parameter

        if (Presets.HasEnabled)
        {
            DataTable enabledDt = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.Enabled);
            enabledDt.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.Enabled, typeof(bool));
            // The enabled flag comes from Model.FeatureEnabled, the same value WriteEnabled sends
            // to the device.
            enabledDt.Rows.Add(Model.FeatureEnabled);
            FeatureItemData enabledData = new FeatureItemData()
            {
                ItemName = FeatureSet.MinDimLevelOneToTenVolt.Enabled,
                FeatureData = enabledDt
            };

            data.ItemData.Add(enabledData.ItemName, enabledData);
        }

        #endregion

        #region Required preset parameters

        DataTable requiredDt = new DataTable();
        requiredDt.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, typeof(int));
        // The min dim level is the only item written unconditionally, and HasInvalidPresetData
        // refuses any file that lacks it.
        requiredDt.Rows.Add(Presets.LightLevel.Value);
        FeatureItemData requiredData = new FeatureItemData()
        {
            ItemName = FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel,
            FeatureData = requiredDt
        };

        data.ItemData.Add(requiredData.ItemName, requiredData);

        #endregion

        #region Curve selection parameter

        if (Presets.HasCurveSelection)
        {
            DataTable curveSelectionDt = new DataTable();
            curveSelectionDt.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection, typeof(byte));
            curveSelectionDt.Rows.Add(Presets.CurveSelection.Value);
            FeatureItemData curveSelectionData = new FeatureItemData()
            {
                ItemName = FeatureSet.MinDimLevelOneToTenVolt.CurveSelection,
                FeatureData = curveSelectionDt
            };

            data.ItemData.Add(curveSelectionData.ItemName, curveSelectionData);
        }

        #endregion

        #region Dim to off parameters

        if (Presets.HasDimToOff)
        {
            DataTable dimToOffDt = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues);
            dimToOffDt.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff, typeof(bool));
            dimToOffDt.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.FadeOnTime, typeof(string));
            dimToOffDt.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.FadeOffTime, typeof(string));

            // Fade times are saved as the text label mapped to each byte key; a key missing from
            // FadeTimeDefaults throws KeyNotFoundException here.
            Dictionary<byte, string> fadeTimeDefaults = MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults;
            string fadeOnTime = fadeTimeDefaults[Presets.FadeOnTime.Value];
            string fadeOffTime = fadeTimeDefaults[Presets.FadeOffTime.Value];

            dimToOffDt.Rows.Add(Presets.EnabledDimToOff.Value, fadeOnTime, fadeOffTime);
            FeatureItemData dimToOffData = new FeatureItemData()
            {
                ItemName = FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues,
                FeatureData = dimToOffDt
            };
            data.ItemData.Add(dimToOffData.ItemName, dimToOffData);
        }

        #endregion

        return data;
    }

    /// <summary>
    /// Sets the feature data to the according data handler and returns the feature model bases on the setted data if the setted data is valid, otherwise null.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        #region Version conversion

        // The target of conversion is the model's own version, so data from any version the
        // converter accepts is brought to the format read below.
        int dataVersion = Model.FeatureVersion;
        IFeatureConversion converter = new MinDimLevelConverter();
        if (converter.ConversionPossible(data, dataVersion))
        {
            List<string> log = new List<string>();
            try
            {
                // Any exception during conversion is treated as corrupt data: an error is raised
                // and the load is abandoned with null.
                converter.ConvertData(data, dataVersion, log);
            }
            catch (Exception)
            {
                InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
                return null;
            }
        }
        else
        {
            InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_UnsupportedDataVersion, FeatureId, data.FeatureVersion), null);
            return null;
        }

        #endregion

        // Work on a clone so that a rejected file cannot leave Presets half-updated; the clone is
        // what the caller receives.
        MinDimLevel1To10VViewModelData model = (MinDimLevel1To10VViewModelData)Presets.Clone();

        #region Preset parameters

        // HasInvalidPresetData raises its own error message, so none is raised here.
        if (HasInvalidPresetData(data, model))
        {
            return null;
        }

        FeatureItemData requiredData = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel];
        // The unboxing cast needs the cell to hold an int; only the first row of each table is
        // read.
        model.LightLevel.Value = (int)requiredData.FeatureData.Rows[0][FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel];

        if (data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.Enabled))
        {
            // An enabled item in the file is skipped when the feature has no enabled switch or the
            // caller does not allow loading it, leaving the cloned value.
            if (Model.HasEnabled && allowLoadingEnabled)
            {
                FeatureItemData enableData = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.Enabled];
                model.FeatureEnabled = (bool)enableData.FeatureData.Rows[0][FeatureSet.MinDimLevelOneToTenVolt.Enabled];
            }
        }

        // Optional items the presets do not support are skipped without error. The one exception
        // is a dim-to-off item whose flag is true, which HasInvalidPresetData rejects earlier.
        if (data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection))
        {
            if (Presets.HasCurveSelection)
            {
                FeatureItemData curveSelectionData = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.CurveSelection];
                model.CurveSelection.Value = (byte)curveSelectionData.FeatureData.Rows[0][FeatureSet.MinDimLevelOneToTenVolt.CurveSelection];
            }
        }

        if (data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues))
        {
            if (Presets.HasDimToOff)
            {
                Dictionary<byte, string> fadeTimeDefaults = MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults;

                FeatureItemData dimToOffData = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues];
                // Labels are compared in invariant lower case, so a label written in different
                // case still matches. A null cell makes ToLower throw.
                string fadeOnTime = dimToOffData.FeatureData.Rows[0].Field<string>(FeatureSet.MinDimLevelOneToTenVolt.FadeOnTime).ToLower(CultureInfo.InvariantCulture);
                string fadeOffTime = dimToOffData.FeatureData.Rows[0].Field<string>(FeatureSet.MinDimLevelOneToTenVolt.FadeOffTime).ToLower(CultureInfo.InvariantCulture);

                // A label with no match makes FirstOrDefault return a default pair, so the key
                // becomes 0.
                model.FadeOnTime.Value = fadeTimeDefaults.FirstOrDefault(x => x.Value.ToLower(CultureInfo.InvariantCulture) == fadeOnTime).Key;
                model.FadeOffTime.Value = fadeTimeDefaults.FirstOrDefault(x => x.Value.ToLower(CultureInfo.InvariantCulture) == fadeOffTime).Key;
                model.EnabledDimToOff.Value = (bool)dimToOffData.FeatureData.Rows[0][FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff];
            }
        }

        #endregion

        // Validation runs after every field is set, so it sees the combined values. Its outcome is
        // not checked here before the clone is returned.
        model.Validate();

        return model;
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Each branch handles one item name and returns. A name that matches no branch changes
        // nothing.
        DataTable receivedDt = Script.GetData(featureName);

        #region Enabled parameter

        if (featureName == FeatureSet.MinDimLevelOneToTenVolt.Enabled)
        {
            // Results go to DefaultsOrCurrent, the temp model, so device values do not overwrite
            // the presets being edited.
            DefaultsOrCurrent.FeatureEnabled = (bool)receivedDt.Rows[0][FeatureSet.MinDimLevelOneToTenVolt.Enabled];
            return;
        }

        #endregion

        #region Required preset parameters

        if (featureName == FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel)
        {
            DefaultsOrCurrent.LightLevel.Value = receivedDt.Rows[0].Field<int>(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel);
            return;
        }

        #endregion

        #region Curve selection parameter

        if (featureName == FeatureSet.MinDimLevelOneToTenVolt.CurveSelection)
        {
            DefaultsOrCurrent.CurveSelection.Value = receivedDt.Rows[0].Field<byte>(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection);
            return;
        }

        #endregion

        #region Dim to off parameters

        if (featureName == FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues)
        {
            DefaultsOrCurrent.EnabledDimToOff.Value = receivedDt.Rows[0].Field<bool>(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff);
            // Unlike saved files, the device reports fade times as byte keys, so no label lookup
            // is needed.
            DefaultsOrCurrent.FadeOnTime.Value = receivedDt.Rows[0].Field<byte>(FeatureSet.MinDimLevelOneToTenVolt.FadeOnTime);
            DefaultsOrCurrent.FadeOffTime.Value = receivedDt.Rows[0].Field<byte>(FeatureSet.MinDimLevelOneToTenVolt.FadeOffTime);
        }

        #endregion
    }


    /// <summary>
    /// Reads are queued in this order: curve selection, min dim level, then dim-to-off. Script is
    /// cast to a different type for each call, so it must be all of them, or the cast throws when
    /// the lambda runs.
    /// </summary>
    public override void ReadConfiguration()
    {
        if (Presets.HasCurveSelection)
        {
            ExecuteReadWriteFunction(() =>
                ((CurveSelectionController)Script).RefreshCurveSelection(ReadNode), FeatureSet.MinDimLevelOneToTenVolt.CurveSelection);
        }
        ExecuteReadWriteFunction(() =>
                ((NodeDimensionFeature)Script).QueueNodeProcessing(ReadNode), FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel);
        if (Presets.HasDimToOff)
        {
            ExecuteReadWriteFunction(() =>
                ((DimToOffValuesFeature)Script).RequestDimToOffValues(ReadNode), FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues);
        }
    }

    public override void ReadEnabled()
    {
        // This checks Model.HasEnabled; WriteEnabled checks the same flag through Presets, which
        // is the same object.
        if (Model.HasEnabled)
        {
            ExecuteReadWriteFunction(() =>
                ((EnabledDimmingFeature)Script).ReadEnabled(ReadNode), FeatureSet.MinDimLevelOneToTenVolt.Enabled);
        }
    }

    public override void WriteConfiguration()
    {
        // The level is captured when the lambda runs inside ExecuteReadWriteFunction, not when the
        // call is queued.
        ExecuteReadWriteFunction(() =>
            ((NodeDimensionFeature)Script).UpdateNodeAtLevel(Presets.LightLevel.Value, WriteNode),
                FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel);

        if (Presets.HasCurveSelection)
        {
            ExecuteReadWriteFunction(() =>
                ((CurveSelectionController)Script).SetCurveSelection(Presets.CurveSelection.Value, WriteNode),
                    FeatureSet.MinDimLevelOneToTenVolt.CurveSelection);
        }

        if (Presets.HasDimToOff)
        {
            // Packed as flag, on key, off key. For example, enabled with FadeOnTime 2 and
            // FadeOffTime 5 gives {1, 2, 5}; disabled gives a leading 0.
            byte[] dimToOffValues = new byte[]
            {
                Presets.EnabledDimToOff.Value ? (byte)1 : (byte)0,
                Presets.FadeOnTime.Value,
                Presets.FadeOffTime.Value
            };
            ExecuteReadWriteFunction(() =>
                ((DimToOffValuesFeature)Script).SetDimToOffValues(dimToOffValues, WriteNode),
                    FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues);
        }
    }

    public override void WriteEnabled()
    {
        if (Presets.HasEnabled)
        {
            // Sends Model.FeatureEnabled, the same value GetFeatureData saves.
            ExecuteReadWriteFunction(() =>
                ((EnabledDimmingFeature)Script).WriteEnabled(Model.FeatureEnabled, WriteNode),
                    FeatureSet.MinDimLevelOneToTenVolt.Enabled);
        }
    }

    /// <summary>
    /// Returns true if the loaded preset data cannot be applied to the given model.
    /// </summary>
    private bool HasInvalidPresetData(FeatureData data, MinDimLevel1To10VViewModelData tempModel)
    {
        // The min dim level is the only item every file must contain; without it nothing can be
        // loaded.
        if (!data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel))
        {
            string error = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(error, null);
            return true;
        }

        // A model without dim-to-off still accepts a file carrying that item when its flag is
        // false. A true flag rejects the whole load, because the setting cannot be applied. A
        // DBNull flag makes Field<bool> throw.
        if (!tempModel.HasDimToOff && data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues))
        {
            FeatureItemData dimToOffData = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues];
            if (dimToOffData.FeatureData.Rows[0].Field<bool>(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff))
            {
                InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId), null);
                return true;
            }
        }

        return false;
    }
}
