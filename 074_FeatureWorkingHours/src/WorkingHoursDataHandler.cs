/*
 * Moves the working-hours value between the view model, saved feature data and the device script.
 * GetFeatureData and SetFeatureData convert between the model and a one-row, one-column DataTable
 * stored under the FeatureSet.WorkingHours.Value key. ReadConfiguration asks the script to reset
 * and refill its table, and HandleFeatureDataReceived then copies row 0 into TempModel.
 * WriteConfiguration sends the Model value to WriteNode.
 */
using System.Data;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureWorkingHours;
using Utility;

class WorkingHoursDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public WorkingHoursDataHandler(WorkingHoursViewModel model)
        : base(model, FeatureSet.WorkingHours)
    { }

    private WorkingHoursViewModelData vm
    {
        get
        {
            return (WorkingHoursViewModelData)Model;
        }
    }

    private WorkingHoursViewModelData tm
    {
        get
        {
            return (WorkingHoursViewModelData)TempModel;
        }
    }

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // Create the FeatureData object with Id and version from the model
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        WorkingHoursViewModel viewModel = (WorkingHoursViewModel)Model;
        // An invalid model is reported and still returns a FeatureData, but with no item data
        // added.
        if (!viewModel.IsValid)
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(message);
            return data;
        }
        DataTable table = new DataTable();
        table.Columns.Add(FeatureSet.WorkingHours.Value, typeof(int));
        table.Rows.Add(viewModel.WorkingHours.Value);

        FeatureItemData itemData = new FeatureItemData
        { ItemName = FeatureSet.WorkingHours.Value, FeatureData = table };
        data.ItemData.Add(itemData.ItemName, itemData);

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.WorkingHours.Value))
        {
            string message = "Feature " + FeatureId + " not found in feature item data.";
            InvokeErrorMessage(message);
            return null;
        }
        // Working on a clone leaves Model untouched, and the caller gets a validated copy. The
        // unboxing cast on row 0 needs a table with at least one row whose cell holds a boxed int;
        // otherwise it throws.
        WorkingHoursViewModelData vm = (WorkingHoursViewModelData)Model.Clone();
        DataTable timeTable = data.ItemData[FeatureSet.WorkingHours.Value].FeatureData;
        vm.WorkingHours.Value = (int)timeTable.Rows[0][FeatureSet.WorkingHours.Value];
        vm.Validate();

        return vm;
    }

    public override void ReadConfiguration()
    {
        ExecuteReadWriteFunction(ReadWorkingHours, FeatureSet.WorkingHours.Value);
    }

    public override void WriteConfiguration()
    {
        WorkingHoursScriptBase script = (WorkingHoursScriptBase)Script;
        // vm is read when the lambda runs, so the value written is whatever Model holds at that
        // time, not at the moment of this call.
        ExecuteReadWriteFunction(() => script.WriteWorkingHours(vm.WorkingHours.Value, WriteNode), FeatureSet.WorkingHours.Value);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Other feature names are ignored, and the received value goes into TempModel, not Model.
        if (featureName == FeatureSet.WorkingHours.Value)
        {
            DataTable workingHoursTable = Script.GetData(featureName);
            tm.WorkingHours.Value = workingHoursTable.Rows[0].Field<int>(FeatureSet.WorkingHours.Value);
        }
    }

    private void ReadWorkingHours()
    {
        ((WorkingHoursScriptBase)Script).ResetWorkingHoursData(ReadNode);
    }
}
