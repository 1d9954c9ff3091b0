using System.Data;
using FeatureGenerics.DataHandler;
using FeaturesHandler.DataHandler;
using FeaturesHandler.ViewModel;
using Utility;

/// <summary>
/// This is the FactoryLink data handler.
/// </summary>
internal class FactoryLinkDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public FactoryLinkDataHandler(FactoryLinkViewModel model)
        : base(model, FeatureSet.CalmeVio)
    {
    }

    private FactoryLinkViewModelData ModelData { get { return (FactoryLinkViewModelData)Model; } }

    private FactoryLinkViewModelData TempModelData { get { return (FactoryLinkViewModelData)TempModel; } }

    /// <summary>
    /// This function returns "IsValid" which means that the data meets certain requirements.
    /// </summary>
    /// <returns></returns>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// This function is used to write the data out to an xml file.
    /// It returns the data in an overall "FeatureData" object which can then 
    /// be used to write the data to the config tool xml file.
    /// </summary>
    /// <param name="allowSaving"></param>
    /// <returns></returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The header is built before any check so that callers get a feature entry with identity
        // fields even when nothing else is written.
        FeatureData data = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);

        // An invalid model reports the save error and returns the header only, with no item
        // tables.
        if (Model.IsValid == false)
        {
            string errorMessage = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
            string editedErrorMessage = null;
            base.InvokeErrorMessage(errorMessage, editedErrorMessage);
            return data;
        }

        // With saving disallowed the header is still returned, but without the luminaire items.
        if (allowSaving == false)
        {
            return data;
        }

        FeatureItemData itemData;
        DataTable itemDataTableValues;
        // Each item gets its own one-column, one-row table whose table name, column name and item
        // key are all the same constant; SetFeatureData reads them back by that name.
        itemDataTableValues = new DataTable(FeatureSet.CalmeVio.Luminaire);
        itemDataTableValues.Columns.Add(FeatureSet.CalmeVio.Luminaire, typeof(string));
        itemDataTableValues.Rows.Add(ModelData.Luminaire.Value);
        itemData = new FeatureItemData();
        itemData.ItemName = FeatureSet.CalmeVio.Luminaire;
        itemData.FeatureData = itemDataTableValues;
        data.ItemData.Add(itemData.ItemName, itemData);

        DataTable itemDataTableValues1 = new DataTable(FeatureSet.CalmeVio.LuminaireVersion);
        itemDataTableValues1.Columns.Add(FeatureSet.CalmeVio.LuminaireVersion, typeof(string));
        itemDataTableValues1.Rows.Add(ModelData.LuminaireVersion.Value);
        FeatureGenerics.DataHandler.FeatureItemData itemData1;
        itemData1 = new FeatureGenerics.DataHandler.FeatureItemData();
        itemData1.ItemName = FeatureSet.CalmeVio.LuminaireVersion;
        itemData1.FeatureData = itemDataTableValues1;
        data.ItemData.Add(itemData1.ItemName, itemData1);

        return data;
    }

    /// <summary>
    /// This function is used to read in the data from the xml file.
    /// It passes back the data via the "FactoryLinkViewModelData" object.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="allowLoadingEnabled"></param>
    /// <param name="allowLoadingConfiguration"></param>
    /// <returns></returns>
    public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Both items must be present; if either is missing the load is reported as failed and null
        // is returned, leaving the current model untouched.
        if (data.ItemData.ContainsKey(FeatureSet.CalmeVio.Luminaire) == false
            || data.ItemData.ContainsKey(FeatureSet.CalmeVio.LuminaireVersion) == false)
        {
            string errorMessage = string.Format(DataHandlerStrings.LoadFeatureErrorFormat, FeatureId);
            string editedErrorMessage = null;
            base.InvokeErrorMessage(errorMessage, editedErrorMessage);
            return null;
        }

        // Changes go to a clone so the live model only changes if the caller adopts the returned
        // view model.
        FactoryLinkViewModelData newModel = (FactoryLinkViewModelData)ModelData.Clone();

        // When configuration loading is off, the clone keeps the current values but is still
        // validated and returned.
        if (allowLoadingConfiguration == true)
        {
            FeatureItemData itemData;
            FeatureItemData itemData1;
            itemData = data.ItemData[FeatureSet.CalmeVio.Luminaire];
            // Only the first row is read; an empty table throws here rather than being reported.
            newModel.Luminaire.Value = (string)itemData.FeatureData.Rows[0][FeatureSet.CalmeVio.Luminaire];
            itemData1 = data.ItemData[FeatureSet.CalmeVio.LuminaireVersion];
            newModel.LuminaireVersion.Value = (string)itemData1.FeatureData.Rows[0][FeatureSet.CalmeVio.LuminaireVersion];
        }

        // Validation runs on every returned model so its validity reflects the loaded values.
        newModel.Validate();

        return newModel;
    }

    public override void ReadConfiguration()
    {
    }

    public override void WriteConfiguration()
    {
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable values;
        // Device data is written to the temporary model, not the live one.
        values = Script.GetData(featureName);

        // Feature names other than the two luminaire items are ignored.
        if (featureName == FeatureSet.CalmeVio.Luminaire)
        {
            TempModelData.Luminaire.Value = values.Rows[0].Field<string>(FeatureSet.CalmeVio.Luminaire);
        }

        if (featureName == FeatureSet.CalmeVio.LuminaireVersion)
        {
            TempModelData.LuminaireVersion.Value = values.Rows[0].Field<string>(FeatureSet.CalmeVio.LuminaireVersion);
        }
    }
}
