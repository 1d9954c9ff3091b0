/*
 * Moves the single CCT value between the view model, saved feature data and the device script.
 * GetFeatureData packs the model's CctValue into a one-row DataTable keyed by
 * FeatureSet.Cct.Values, and SetFeatureData reads the same table back into a clone of the model.
 * ReadConfiguration and WriteConfiguration queue work on a CctScriptBase, and
 * HandleFeatureDataReceived copies the script's result into TempModel rather than Model. Both
 * private properties cast the base models, so they throw if those are not CctViewModelData.
 */
using FeatureGenerics.DataHandler;
using System;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using System.Data;
using FeatureCct;
using Utility;

class CctDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constructors

    public CctDataHandler(CctViewModel viewModel) : base(viewModel, FeatureSet.Cct) { }

    #endregion

    #region Properties

    private CctViewModelData ViewModelData => (CctViewModelData)Model;

    private CctViewModelData TempViewModelData => (CctViewModelData)TempModel;

    #endregion

    #region Public Methods

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // An invalid model reports an error with a null message and returns a FeatureData with no
        // items, not null.
        if (!ViewModelData.IsValid)
        {
            var header = FeatureGenerics.FeatureGenericStrings.DataHandler_Error;
            string message = null;

            InvokeErrorMessage(header, message);

            return featureData;
        }

        // Without allowSaving the result carries only the id, extension and version.
        if (allowSaving)
        {
            var cct_Values = new DataTable(FeatureSet.Cct.Values);
            {
                cct_Values.Columns.Add(FeatureSet.Cct.Values, typeof(int));

                cct_Values.Rows.Add(ViewModelData.CctValue.Value);
            }

            var featureDataItem = new FeatureItemData()
            {
                ItemName = FeatureSet.Cct.Values,
                FeatureData = cct_Values
            };

            featureData.ItemData.Add(featureDataItem.ItemName, featureDataItem);
        }

        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // A missing item reports an error naming the feature and returns null instead of a model.
        if (!data.ItemData.ContainsKey(FeatureSet.Cct.Values))
        {
            string message = null;

            var header = string.Format
                (FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);

            InvokeErrorMessage(header, message);

            return null;
        }

        // The clone keeps the live model untouched. With allowLoadingConfiguration false, the
        // clone keeps the current value and is only revalidated.
        var modelData = (CctViewModelData)ViewModelData.Clone();

        if (allowLoadingConfiguration)
        {
            var featureValues = data.ItemData[FeatureSet.Cct.Values];

            // Only the first row is read, matching the single row GetFeatureData writes.
            modelData.CctValue.Value = (int)featureValues.FeatureData.Rows[0][FeatureSet.Cct.Values];
        }

        modelData.Validate();

        return modelData;
    }

    #endregion

    #region Script Methods

    public override void ReadConfiguration()
    {
        var script = (CctScriptBase)Script;

        ExecuteReadWriteFunction(new Action(() => script.QueueReadNode(ReadNode)), FeatureSet.Cct.Values);
    }

    public override void WriteConfiguration()
    {
        var script = (CctScriptBase)Script;

        ExecuteReadWriteFunction
            (new Action(() => script.QueueWriteNode(ViewModelData.CctValue.Value, WriteNode)), FeatureSet.Cct.Values);
    }

    // Used for Received Script Data from Device
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Data for any other feature name is ignored.
        if (featureName != FeatureSet.Cct.Values)
            return;

        var data = Script.GetData(featureName);

        // Row 0 of the script's table goes into TempViewModelData, leaving ViewModelData as it
        // was.
        TempViewModelData.CctValue.Value = data.Rows[0].Field<int>(FeatureSet.Cct.Values);
    }
    #endregion
}
