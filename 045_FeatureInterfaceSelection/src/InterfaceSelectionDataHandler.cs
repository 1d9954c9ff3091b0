/*
 * Moves the selected interface and the dimming curve between the device, the view model and saved
 * feature data. Reads ask the script to refresh each item, and HandleFeatureDataReceived later
 * copies the query result into the temp model. Writes send the interface, and the dimming curve
 * only when the interface value is 0. GetFeatureData and SetFeatureData turn the model into
 * one-row, one-column tables and back.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureInterfaceSelection;
using System.Data;
using Utility;
using InterfacesRosemont = FeatureInterfaceSelection.InterfacesBrividex;

internal class InterfaceSelectionDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Typed view of the base Model; the cast throws if the base holds another view model type.
    /// </summary>
    private InterfaceSelectionViewModelData model
    {
        get { return (InterfaceSelectionViewModelData)Model; }
    }

    /// <summary>
    /// Typed view of the base TempModel, which is where values read from the device are stored.
    /// </summary>
    private InterfaceSelectionViewModelData tempModel
    { get { return (InterfaceSelectionViewModelData)TempModel; } }

    public InterfaceSelectionDataHandler(InterfaceSelectionViewModel model) : base(model, FeatureSet.InterfaceSelection)
    {
    }

    public override void ReadConfiguration()
    {
        // The refresh calls return nothing; each value is taken up in HandleFeatureDataReceived
        // under the item name passed here.
        ExecuteReadWriteFunction(ReadInterfaceSelection, FeatureSet.InterfaceSelection.SelectedInterface);
        ExecuteReadWriteFunction(ReadDaliDimmingCurve, FeatureSet.InterfaceSelection.DaliDimmingCurve);
    }

    public override void WriteConfiguration()
    {
        InterfacesRosemont selectedInterface;
        // The value is copied into a local before the lambda, so the lambda sends what the model
        // held at this point.
        selectedInterface = (InterfacesRosemont)model.SelectedInterface.Value;
        ExecuteReadWriteFunction(() => { ((InterfaceSelectionScript)Script).SetSelectedInterface(selectedInterface, WriteNode); }, FeatureSet.InterfaceSelection.SelectedInterface);

        // The curve is written only for interface value 0; for any other value the device keeps
        // its curve, although ReadConfiguration always reads both items.
        if (model.SelectedInterface.Value == 0)
        {
            int dimmingCurve;
            dimmingCurve = model.SelectedDimmingCurve.Value;
            ExecuteReadWriteFunction(() => { ((InterfaceSelectionScript)Script).SetDimmingCurve(dimmingCurve, WriteNode); }, FeatureSet.InterfaceSelection.DaliDimmingCurve);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Only the first row of the result is used, so an empty table throws here.
        var queryResult = Script.GetData(featureName);

        if (featureName == FeatureSet.InterfaceSelection.SelectedInterface)
        {
            InterfacesRosemont queryResultValue;
            // The column is read as the enum type and stored in the model as its int value.
            queryResultValue = queryResult.Rows[0].Field<InterfacesRosemont>(FeatureSet.InterfaceSelection.SelectedInterface);
            tempModel.SelectedInterface.Value = (int)queryResultValue;
        }
        else if (featureName == FeatureSet.InterfaceSelection.DaliDimmingCurve)
        {
            int queryResultValue;
            queryResultValue = queryResult.Rows[0].Field<int>(FeatureSet.InterfaceSelection.DaliDimmingCurve);
            tempModel.SelectedDimmingCurve.Value = queryResultValue;
        }
    }

    private void ReadInterfaceSelection()
    {
        ((InterfaceSelectionScript)Script).RefreshSelectedInterface(ReadNode);
    }

    private void ReadDaliDimmingCurve()
    {
        ((InterfaceSelectionScript)Script).RefreshDimmingCurve(ReadNode);
    }

    #region IFileDataHandler

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData result = new FeatureData(FeatureId, model.FeatureIdExtension, model.FeatureVersion);
        // An invalid model reports an error and returns a FeatureData with no items rather than
        // null.
        if (!model.IsValid)
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(errorMessage, null);
            return result;
        }

        // With allowSaving false the result carries only the id, extension and version.
        if (allowSaving)
        {
            // At this point we are sure that the feature is valid
            FeatureItemData itemData;
            // Selected Interface
            itemData = new FeatureItemData() { ItemName = FeatureSet.InterfaceSelection.SelectedInterface, FeatureData = GetTableSelectedInterface() };
            result.ItemData.Add(itemData.ItemName, itemData);

            // Dali Dimming Curve
            itemData = new FeatureItemData() { ItemName = FeatureSet.InterfaceSelection.DaliDimmingCurve, FeatureData = GetTableDaliDimmingCurve() };
            result.ItemData.Add(itemData.ItemName, itemData);
        }

        return result;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Both items must be present; if either is missing an error is reported and null is
        // returned.
        if (!data.ItemData.ContainsKey(FeatureSet.InterfaceSelection.DaliDimmingCurve)
            || !data.ItemData.ContainsKey(FeatureSet.InterfaceSelection.SelectedInterface))
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(errorMessage, null);
            return null;
        }

        // With allowLoadingConfiguration false, null is returned without an error;
        // allowLoadingEnabled is never read.
        if (allowLoadingConfiguration)
        {
            // Changes go into a clone, so the current model stays unchanged and the caller
            // receives the new one.
            InterfaceSelectionViewModelData resultModel = (InterfaceSelectionViewModelData)model.Clone();

            FeatureItemData fileDataSelectedInterface = data.ItemData[FeatureSet.InterfaceSelection.SelectedInterface];
            // The cell is unboxed with an int cast, so it must hold an int, as written by
            // GetTableSelectedInterface; any other type throws.
            resultModel.SelectedInterface.Value = (int)fileDataSelectedInterface.FeatureData.Rows[0][FeatureSet.InterfaceSelection.SelectedInterface];

            FeatureItemData fileDataDaliDimmingCurve = data.ItemData[FeatureSet.InterfaceSelection.DaliDimmingCurve];
            resultModel.SelectedDimmingCurve.Value = (int)fileDataDaliDimmingCurve.FeatureData.Rows[0][FeatureSet.InterfaceSelection.DaliDimmingCurve];


            // Update fields that don't have backup
            resultModel.Has1To10V = model.Has1To10V;
            // These flags are not among the saved items, so they are carried over from the current
            // model before validating.
            resultModel.HasLineSwitch = model.HasLineSwitch;
            resultModel.HasAmpDim = model.HasAmpDim;

            // Validation runs on the loaded values before the model is returned, so its status
            // matches the file contents.
            resultModel.Validate();



            return resultModel;
        }

        return null;
    }

    private DataTable GetTableSelectedInterface()
    {
        DataTable result = new DataTable();
        result.Columns.Add(FeatureSet.InterfaceSelection.SelectedInterface, typeof(int));
        // A single row with one int column; SetFeatureData reads it back from Rows[0] under the
        // same column name.
        result.Rows.Add((int)model.SelectedInterface.Value);
        return result;
    }

    private DataTable GetTableDaliDimmingCurve()
    {
        DataTable result = new DataTable();
        result.Columns.Add(FeatureSet.InterfaceSelection.DaliDimmingCurve, typeof(int));
        result.Rows.Add((int)model.SelectedDimmingCurve.Value);
        return result;
    }
    #endregion
}
