/*
 * Moves OEM traceability values between the edited model (Model), a saved model (TempModel), files
 * and the device. File loading converts the data to the model's version, requires four items, and
 * fills a validated clone rather than the live model. File saving writes one single-row table per
 * item. Device reads only issue requests; HandleFeatureDataReceived stores each result into the
 * saved model as it arrives. Device writes send the edited model's values. The additional-info
 * field always goes through a converter chosen from the format identifier, so that identifier has
 * to be set first.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;
using System;
using System.Collections.Generic;
using System.Data;
using Utility;

class OemTraceabilityDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public OemTraceabilityDataHandler(OemTraceabilityViewModel viewModel)
        : base(viewModel, FeatureSet.OemTraceability)
    {
    }

    /// <summary>
    /// The model the user edits; it is the source for saving to file and writing to the device.
    /// </summary>
    private OemTraceabilityViewModelData ModelData => (OemTraceabilityViewModelData)Model;
    /// <summary>
    /// The copy that device reads fill in through HandleFeatureDataReceived.
    /// </summary>
    private OemTraceabilityViewModelData SavedModelData => (OemTraceabilityViewModelData)TempModel;

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    #region Handle Feature Data From File

    /// <summary>
    /// Returns a new validated model, or null after raising an error message. When
    /// allowLoadingConfiguration is false, the result is a validated clone of the current values
    /// and the file's items are not read.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        var modelVersion = Model.FeatureVersion;

        IFeatureConversion fc = new OemTraceabilityConverter();
        bool convertible = fc.ConversionPossible(data, modelVersion);

        // Any exception thrown during conversion is reported as invalid loaded data, and nothing
        // is returned.
        if (convertible)
        {
            List<string> conversionMessages = new List<string>();
            try
            {
                fc.ConvertData(data, modelVersion, conversionMessages);
            }
            catch (Exception)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId));
                return null;
            }
        }
        else
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion));
            return null;
        }

        // These four items are mandatory. UseDeviceUid is optional and checked separately below.
        if (!data.ItemData.ContainsKey(FeatureSet.OemTraceability.OemGtin) ||
            !data.ItemData.ContainsKey(FeatureSet.OemTraceability.OemIdentificationNumber) ||
            !data.ItemData.ContainsKey(FeatureSet.OemTraceability.AdditionalInfo) ||
            !data.ItemData.ContainsKey(FeatureSet.OemTraceability.FormatIdentifier))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
            return null;
        }

        // Working on a clone leaves the current model untouched when the caller rejects the
        // result.
        OemTraceabilityViewModelData returnValue = (OemTraceabilityViewModelData)ModelData.Clone();

        if (allowLoadingConfiguration)
        {
            FeatureItemData itemData = data.ItemData[FeatureSet.OemTraceability.OemGtin];

            // Only row 0 is read. The direct casts expect a string or ushort column, so a DBNull
            // or a different type throws InvalidCastException here, outside the try block.
            returnValue.Gtin.Value = (string)itemData.FeatureData.Rows[0][FeatureSet.OemTraceability.OemGtin];

            itemData = data.ItemData[FeatureSet.OemTraceability.OemIdentificationNumber];

            returnValue.IdentificationNumber.Value = (string)itemData.FeatureData.Rows[0][FeatureSet.OemTraceability.OemIdentificationNumber];

            itemData = data.ItemData[FeatureSet.OemTraceability.FormatIdentifier];
            // The format identifier is loaded before the converter is created because the
            // converter is chosen from it. The converter may overwrite FormatIdentifier again;
            // AdditionalInfoCodec, for instance, sets it to 0.
            returnValue.FormatIdentifier.Value = (ushort)itemData.FeatureData.Rows[0][FeatureSet.OemTraceability.FormatIdentifier];
            OemFieldConverter converter = ConverterFactory.CreateConverter(returnValue.FormatIdentifier.Value);

            itemData = data.ItemData[FeatureSet.OemTraceability.AdditionalInfo];
            converter.SetFromText((string)itemData.FeatureData.Rows[0][FeatureSet.OemTraceability.AdditionalInfo], returnValue);

            // The UseDeviceUid item is only read when the current model supports it and the file
            // contains it. A file that lacks the item keeps the current value.
            if (ModelData.HasUseDeviceUid && data.ItemData.ContainsKey(FeatureSet.OemTraceability.UseDeviceUid))
            {
                itemData = data.ItemData[FeatureSet.OemTraceability.UseDeviceUid];
                returnValue.UseDeviceUid.Value = (bool)itemData.FeatureData.Rows[0][FeatureSet.OemTraceability.UseDeviceUid];
            }

        }

        // Sets the parameter statuses of the result, including error states, before it is handed
        // back.
        returnValue.Validate();
        return returnValue;
    }

    #endregion Handle Feature Data From File

    #region Handle Feature Data To File

    /// <summary>
    /// An invalid model yields data with only the header (id, extension, version) and an error
    /// message, not null. The same header-only data is returned when allowSaving is false.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!ModelData.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
            return data;
        }

        if (allowSaving)
        {
            // Each item is stored as its own table, with table and column both named after the
            // item and a single row. SetFeatureData reads these back from row 0.
            DataTable featureTable = new DataTable(FeatureSet.OemTraceability.OemGtin);
            featureTable.Columns.Add(FeatureSet.OemTraceability.OemGtin, typeof(string));
            featureTable.Rows.Add(ModelData.Gtin.Value);
            FeatureItemData item = new FeatureItemData() { ItemName = FeatureSet.OemTraceability.OemGtin, FeatureData = featureTable };
            data.ItemData.Add(item.ItemName, item);

            featureTable = new DataTable(FeatureSet.OemTraceability.OemIdentificationNumber);
            featureTable.Columns.Add(FeatureSet.OemTraceability.OemIdentificationNumber, typeof(string));
            featureTable.Rows.Add(ModelData.IdentificationNumber.Value);
            item = new FeatureItemData() { ItemName = FeatureSet.OemTraceability.OemIdentificationNumber, FeatureData = featureTable };
            data.ItemData.Add(item.ItemName, item);

            featureTable = new DataTable(FeatureSet.OemTraceability.FormatIdentifier);
            featureTable.Columns.Add(FeatureSet.OemTraceability.FormatIdentifier, typeof(ushort));
            featureTable.Rows.Add(ModelData.FormatIdentifier.Value);
            item = new FeatureItemData() { ItemName = FeatureSet.OemTraceability.FormatIdentifier, FeatureData = featureTable };
            data.ItemData.Add(item.ItemName, item);

            featureTable = new DataTable(FeatureSet.OemTraceability.AdditionalInfo);
            featureTable.Columns.Add(FeatureSet.OemTraceability.AdditionalInfo, typeof(string));
            // The text comes from the converter for the current format, matching the SetFromText
            // call used on load.
            featureTable.Rows.Add(ConverterFactory.CreateConverter(ModelData.FormatIdentifier.Value).GetAsText(ModelData));
            item = new FeatureItemData() { ItemName = FeatureSet.OemTraceability.AdditionalInfo, FeatureData = featureTable };
            data.ItemData.Add(item.ItemName, item);

            // The item is written only for models that support it. SetFeatureData accepts files
            // without it.
            if (ModelData.HasUseDeviceUid)
            {
                featureTable = new DataTable(FeatureSet.OemTraceability.UseDeviceUid);
                featureTable.Columns.Add(FeatureSet.OemTraceability.UseDeviceUid, typeof(bool));
                featureTable.Rows.Add(ModelData.UseDeviceUid.Value);
                item = new FeatureItemData() { ItemName = FeatureSet.OemTraceability.UseDeviceUid, FeatureData = featureTable };
                data.ItemData.Add(item.ItemName, item);
            }
        }

        return data;
    }

    #endregion Handle Feature Data To File

    #region Handle Feature Data From Device

    /// <summary>
    /// Each call only requests a value; the result reaches SavedModelData through
    /// HandleFeatureDataReceived. The format identifier is requested before the additional info so
    /// that, if results arrive in request order, the right converter decodes the bytes.
    /// </summary>
    public override void ReadConfiguration()
    {
        var script = (OemTraceabilityFeature)Script;

        ExecuteReadWriteFunction(() => script.RefreshGtin(ReadNode), FeatureSet.OemTraceability.OemGtin);
        ExecuteReadWriteFunction(() => script.RefreshIdentificationNumber(ReadNode), FeatureSet.OemTraceability.OemIdentificationNumber);
        ExecuteReadWriteFunction(() => script.RefreshFormatIdentifier(ReadNode), FeatureSet.OemTraceability.FormatIdentifier);
        ExecuteReadWriteFunction(() => script.RefreshAdditionalInfo(ReadNode), FeatureSet.OemTraceability.AdditionalInfo);

        // The cast to UseDeviceUidMemory throws InvalidCastException if the script does not
        // implement it.
        if (SavedModelData.HasUseDeviceUid)
        {
            ExecuteReadWriteFunction(() => ((UseDeviceUidMemory)script).ReadUseDeviceUid(ReadNode), FeatureSet.OemTraceability.UseDeviceUid);
        }
    }

    #endregion Handle Feature Data From Device

    #region Handle Feature Data To Device

    /// <summary>
    /// Writes the edited model's values in the same item order as the read.
    /// </summary>
    public override void WriteConfiguration()
    {
        var script = (OemTraceabilityFeature)Script;

        ExecuteReadWriteFunction(() => script.SetGtin(ModelData.Gtin.Value, WriteNode), FeatureSet.OemTraceability.OemGtin);
        ExecuteReadWriteFunction(() => script.SetIdentificationNumber(ModelData.IdentificationNumber.Value, WriteNode), FeatureSet.OemTraceability.OemIdentificationNumber);
        ExecuteReadWriteFunction(() => script.SetFormatIdentifier(ModelData.FormatIdentifier.Value, WriteNode), FeatureSet.OemTraceability.FormatIdentifier);
        // The byte converter is chosen from the edited format, the same one that is written
        // above.
        ExecuteReadWriteFunction(() => script.SetAdditionalInfo(ConverterFactory.CreateConverter(ModelData.FormatIdentifier.Value).GetAsBytes(ModelData), WriteNode), FeatureSet.OemTraceability.AdditionalInfo);
        if (ModelData.HasUseDeviceUid)
        {
            ExecuteReadWriteFunction(() => ((UseDeviceUidMemory)script).WriteUseDeviceUid(ModelData.UseDeviceUid.Value, WriteNode), FeatureSet.OemTraceability.UseDeviceUid);
        }
    }

    #endregion Handle Feature Data To Device

    #region Handle File / Device Events

    /// <summary>
    /// Dispatches on the item name, reads row 0 with Field&lt;T&gt;, and ignores unknown names. A
    /// column of another type makes Field&lt;T&gt; throw.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable featureTable = Script.GetData(featureName);

        if (featureName == FeatureSet.OemTraceability.OemGtin)
        {
            SavedModelData.Gtin.Value = featureTable.Rows[0].Field<string>(FeatureSet.OemTraceability.OemGtin);
        }
        else if (featureName == FeatureSet.OemTraceability.OemIdentificationNumber)
        {
            SavedModelData.IdentificationNumber.Value = featureTable.Rows[0].Field<string>(FeatureSet.OemTraceability.OemIdentificationNumber);
        }
        else if (featureName == FeatureSet.OemTraceability.FormatIdentifier)
        {
            SavedModelData.FormatIdentifier.Value = featureTable.Rows[0].Field<ushort>(FeatureSet.OemTraceability.FormatIdentifier);
        }
        else if (featureName == FeatureSet.OemTraceability.AdditionalInfo)
        {
            // The converter is chosen from the format identifier already held in SavedModelData.
            // If the format value has not been received yet, that is the previous value.
            ConverterFactory.CreateConverter(SavedModelData.FormatIdentifier.Value).SetFromBytes(featureTable.Rows[0].Field<byte[]>(FeatureSet.OemTraceability.AdditionalInfo), SavedModelData);
        }
        else if (featureName == FeatureSet.OemTraceability.UseDeviceUid)
        {
            SavedModelData.UseDeviceUid.Value = featureTable.Rows[0].Field<bool>(FeatureSet.OemTraceability.UseDeviceUid);
        }
    }
    #endregion Handle File / Device Events

    #region Handle Other Events

    /// <summary>
    /// The pattern match enables UID writing only when the model supports it and the script
    /// implements UseDeviceUidMemory, so no cast can fail here.
    /// </summary>
    protected override void SetAdditionalScriptRequirements()
    {
        if (ModelData.HasUseDeviceUid && Script is UseDeviceUidMemory script)
        {
            script.UidWriteEnabled = true;
        }
    }

    #endregion Handle Other Events
}
