/*
 * Moves Touch and Dim settings between the view model and two outside forms: a FeatureData of
 * one-row DataTables used for files, and a device script that runs queued reads and writes.
 * GetFeatureData writes the brown-out level first, adds ignore-toggle-limits from version 2 and
 * the enabled flag from version 3, and stops at the model's FeatureVersion. SetFeatureData checks
 * the items, converts the data to the model's version, fills a clone of Model and validates it, so
 * Model itself stays untouched. The Read and Write methods queue script calls with ReadNode or
 * WriteNode callbacks, and HandleFeatureDataReceived copies each result into TempModel.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using String = System.String;
using FeatureGenerics.ViewModel;
using FeatureTouchAndDim;
using Utility;
using System;
using System.Collections.Generic;
using System.Data;

internal class TouchAndDimDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Sentinel brown-out level that stands for "use last known level". On save or write it
    /// replaces BrownOutLevel whenever UseLastKnownLevel is set. On load or receive, a value of 4
    /// only sets that flag and is never stored into BrownOutLevel.
    /// </summary>
    private const int LastKnownBrownOutLevel = 4;

    public TouchAndDimDataHandler(TouchAndDimViewModel viewModel) : base(
        viewModel, FeatureSet.TouchAndDim)
    { }

    /// <summary>
    /// Model is the source for saving and writing to the device. TempModel, below, receives values
    /// read back from the device.
    /// </summary>
    private TouchAndDimViewModelData Model => (TouchAndDimViewModelData) base.Model;

    private TouchAndDimViewModelData TempModel => (TouchAndDimViewModelData) base.TempModel;

    public bool IsDataValidForSaving()
    {
        return this.Model.IsValid;
    }

    /// <summary>
    /// Without allowSaving, or when the model is invalid, the result carries only id, extension and
    /// version, with no items. An invalid model also raises an error message.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(base.FeatureId,
            this.Model.FeatureIdExtension, this.Model.FeatureVersion);

        if (!this.Model.IsValid)
        {
            var message = String.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid,
                base.FeatureId);
            base.InvokeErrorMessage(message, null);
            return data;
        }

        if (allowSaving)
        {
            #region Brown Out Level

            var brownOutLevelDataTable = new DataTable();
            brownOutLevelDataTable.Columns.Add(FeatureSet.TouchAndDim.BrownOutLevel, typeof(int));
            // Example: UseLastKnownLevel true and BrownOutLevel 2 store 4. With the flag false,
            // the stored value is 2.
            brownOutLevelDataTable.Rows.Add(this.Model.UseLastKnownLevel.Value
                ? LastKnownBrownOutLevel
                : this.Model.BrownOutLevel.Value);

            var brownOutItemData = new FeatureItemData
            {
                ItemName = FeatureSet.TouchAndDim.BrownOutLevel,
                FeatureData = brownOutLevelDataTable
            };

            #endregion

            data.ItemData.Add(brownOutItemData.ItemName, brownOutItemData);

            // A version 1 model saves only the brown-out level. Version 2 adds IgnoreToggleLimits,
            // and version 3 or higher also adds Enabled.
            if (this.Model.FeatureVersion <= 1) return data;

            #region Ignore Toggle Limits

            var ignoreToggleLimitsDataTable = new DataTable();
            ignoreToggleLimitsDataTable.Columns.Add(FeatureSet.TouchAndDim.IgnoreToggleLimits, typeof(bool));
            ignoreToggleLimitsDataTable.Rows.Add(this.Model.IgnoreToggleLimits.Value);

            var ignoreToggleLimitsItemData = new FeatureItemData
            {
                ItemName = FeatureSet.TouchAndDim.IgnoreToggleLimits,
                FeatureData = ignoreToggleLimitsDataTable
            };

            #endregion

            data.ItemData.Add(ignoreToggleLimitsItemData.ItemName, ignoreToggleLimitsItemData);

            if (this.Model.FeatureVersion <= 2) return data;

            #region Enabled

            var enabledDataTable = new DataTable();
            enabledDataTable.Columns.Add(FeatureSet.TouchAndDim.Enabled, typeof(bool));
            enabledDataTable.Rows.Add(this.Model.FeatureEnabled);

            var enabledItemData = new FeatureItemData
            {
                ItemName = FeatureSet.TouchAndDim.Enabled,
                FeatureData = enabledDataTable
            };

            #endregion

            data.ItemData.Add(enabledItemData.ItemName, enabledItemData);
        }
        return data;
    }

    /// <summary>
    /// Returns null on any failure, otherwise a validated clone of Model. BrownOutLevel must be
    /// present whatever the version, since both flags can read it.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        TouchAndDimViewModelData tempData = null;

        if (!data.ItemData.ContainsKey(FeatureSet.TouchAndDim.BrownOutLevel))
        {
            var message = String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                base.FeatureId);
            base.InvokeErrorMessage(message, null);
            return null;
        }

        // Runs the converter toward the current model version. If conversion is impossible or
        // throws, an error has already been reported and loading stops.
        if (!this.GetValidData(data, this.Model.FeatureVersion))
        {
            return null;
        }

        tempData = (TouchAndDimViewModelData) this.Model.Clone();

        // Checks that the items the clone's version requires are present, so the lookups below
        // cannot miss a key.
        if (!this.GetValidData(data, tempData))
        {
            return null;
        }

        // Enabled is read only when asked for and only for version 3 or higher. Otherwise the
        // clone keeps Model's FeatureEnabled.
        if (allowLoadingEnabled && tempData.FeatureVersion > 2)
        {
            var table = data.ItemData[FeatureSet.TouchAndDim.Enabled].FeatureData;
            tempData.FeatureEnabled = (bool)table.Rows[0][FeatureSet.TouchAndDim.Enabled];
        }

        if (allowLoadingConfiguration)
        {
            DataTable table = data.ItemData[FeatureSet.TouchAndDim.BrownOutLevel].FeatureData;
            var brownOutLevelValue = (int) table.Rows[0][FeatureSet.TouchAndDim.BrownOutLevel];
            // Example: a loaded 4 sets UseLastKnownLevel and leaves BrownOutLevel at its cloned
            // value. A loaded 2 sets BrownOutLevel to 2 and clears the flag.
            if (brownOutLevelValue != LastKnownBrownOutLevel)
            {
                tempData.BrownOutLevel.Value = brownOutLevelValue;
            }
            tempData.UseLastKnownLevel.Value = brownOutLevelValue == LastKnownBrownOutLevel;

            if (tempData.FeatureVersion > 1)
            {
                var ignoreTable = data.ItemData[FeatureSet.TouchAndDim.IgnoreToggleLimits].FeatureData;
                var ignoreToggleLimitsValue = (bool)ignoreTable.Rows[0][FeatureSet.TouchAndDim.IgnoreToggleLimits];
                tempData.IgnoreToggleLimits.Value = ignoreToggleLimitsValue;
            }
        }
        // Validate runs on the clone whichever parts were loaded, including when neither flag
        // allowed loading.
        tempData.Validate();
        return tempData;
    }

    /// <summary>
    /// Only scripts that are EnabledFeature support this read. For any other script, nothing is
    /// queued.
    /// </summary>
    public override void ReadEnabled()
    {
        var script = base.Script as EnabledFeature;
        if (script != null)
        {
            base.ExecuteReadWriteFunction(() => script.QueueReadEnabled(this.ReadNode),
                FeatureSet.TouchAndDim.Enabled);
        }
    }

    public override void ReadConfiguration()
    {
        // Casts the script to BrownOutFeatureBase without a check, so the script must derive from
        // it. Ignore-toggle-limits is queued only when the script also implements
        // IgnoreToggleLimitsFeature.
        base.ExecuteReadWriteFunction(() => ((BrownOutFeatureBase)base.Script).QueueReadBrownOutLevel(this.ReadNode),
            FeatureSet.TouchAndDim.BrownOutLevel);

        if (base.Script is IgnoreToggleLimitsFeature touchAndDimScriptV2)
        {
            base.ExecuteReadWriteFunction(() => touchAndDimScriptV2.QueueReadIgnoreToggleLimits(this.ReadNode),
                FeatureSet.TouchAndDim.IgnoreToggleLimits);
        }
    }

    public override void WriteEnabled()
    {
        var script = base.Script as EnabledFeature;
        if (script != null)
        {
            base.ExecuteReadWriteFunction(() =>
                script.QueueWriteEnabled(this.Model.FeatureEnabled, this.WriteNode),
                FeatureSet.TouchAndDim.Enabled);
        }
    }

    public override void WriteConfiguration()
    {
        // Applies the same sentinel mapping as GetFeatureData, so the device and files receive
        // identical brown-out values.
        base.ExecuteReadWriteFunction(() =>
                ((BrownOutFeatureBase)base.Script).QueueWriteBrownOutLevel(
                    this.Model.UseLastKnownLevel.Value
                    ? LastKnownBrownOutLevel
                    : this.Model.BrownOutLevel.Value, this.WriteNode),
            FeatureSet.TouchAndDim.BrownOutLevel);

        // Scripts without IgnoreToggleLimitsFeature get only the brown-out write.
        if (!(base.Script is IgnoreToggleLimitsFeature touchAndDimScriptV2))
        {
            return;
        }

        base.ExecuteReadWriteFunction(() =>
                touchAndDimScriptV2.QueueWriteIgnoreToggleLimits(
                    this.Model.IgnoreToggleLimits.Value, this.WriteNode),
            FeatureSet.TouchAndDim.IgnoreToggleLimits);

    }

    /// <summary>
    /// Called with the name of an item the script has finished reading. Its first row is copied
    /// into TempModel, and any other name is ignored.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.TouchAndDim.BrownOutLevel)
        {
            var data = base.Script.GetData(featureName);
            var brownOutLevelValue = (int)data.Rows[0][FeatureSet.TouchAndDim.BrownOutLevel];
            // Decodes the value exactly as SetFeatureData does. A received 4 sets the flag and
            // keeps the previous BrownOutLevel.
            if (brownOutLevelValue != LastKnownBrownOutLevel)
            {
                this.TempModel.BrownOutLevel.Value = brownOutLevelValue;
            }
            this.TempModel.UseLastKnownLevel.Value = brownOutLevelValue == LastKnownBrownOutLevel;
        }
        else if (featureName == FeatureSet.TouchAndDim.IgnoreToggleLimits)
        {
            var data = base.Script.GetData(featureName);
            var ignoreToggleLimitsValue = (bool)data.Rows[0][FeatureSet.TouchAndDim.IgnoreToggleLimits];
            this.TempModel.IgnoreToggleLimits.Value = ignoreToggleLimitsValue;
        }
        else if (featureName == FeatureSet.TouchAndDim.Enabled)
        {
            var data = base.Script.GetData(featureName);
            this.TempModel.FeatureEnabled = (bool)data.Rows[0][FeatureSet.TouchAndDim.Enabled];
        }
    }

    /// <summary>
    /// Returns true only when TouchAndDimConverter reports the conversion possible and ConvertData
    /// completes without throwing. Each failure path raises its own error message before returning
    /// false.
    /// </summary>
    private bool GetValidData(FeatureData data, int targetVersion)
    {
        IFeatureConversion conversion = new TouchAndDimConverter();
        if (conversion.ConversionPossible(data, targetVersion))
        {
            var unconvertedItems = new List<string>();
            try
            {
                conversion.ConvertData(data, targetVersion, unconvertedItems);
            }
            catch (Exception)
            {
                base.InvokeErrorMessage(
                    String.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid,
                        data.FeatureId), null);
                return false;
            }
        }
        else
        {
            base.InvokeErrorMessage(
                String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                    data.FeatureId, data.FeatureVersion), null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks items by the model's version. Versions above 1 need IgnoreToggleLimits, and above 2
    /// also need Enabled. Example: version 3 data without Enabled reports an error and returns
    /// false.
    /// </summary>
    private bool GetValidData(FeatureData data, TouchAndDimViewModelData tempModelData)
    {
        int optionalItemsVersionSince = 1;
        if (tempModelData.FeatureVersion > optionalItemsVersionSince)
        {
            if (!data.ItemData.ContainsKey(FeatureSet.TouchAndDim.IgnoreToggleLimits))
            {
                var message = String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                    base.FeatureId);
                base.InvokeErrorMessage(message, null);
                return false;
            }
        }

        optionalItemsVersionSince = 2;
        if (tempModelData.FeatureVersion > optionalItemsVersionSince)
        {
            if (!data.ItemData.ContainsKey(FeatureSet.TouchAndDim.Enabled))
            {
                base.InvokeErrorMessage(
                    String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                        base.FeatureId), null);
                return false;
            }
        }

        return true;
    }
}
