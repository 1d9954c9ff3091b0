/*
 * Moves five emergency-test settings for the Dali202 feature between the view model, FeatureData
 * tables and the device script. SetFeatureData copies values from single-row byte tables into a
 * clone of the model. GetFeatureData builds those tables from the current model when it is valid.
 * ReadConfiguration and WriteConfiguration queue script actions under the Values feature name.
 * When data for that name arrives, HandleFeatureDataReceived copies the script's tables into
 * TempModel, including two lamp time values that the table path in this class does not carry.
 */
using System;
using System.Data;

using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;

using CommLayerInterface;
using DeviceLayerInterface;
using FeatureDali202;
using FeatureGenerics;
using Utility;
using String = System.String;

internal class Dali202DataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Construction

    public Dali202DataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.Dali202)
    {
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Model and TempModel downcast the base models, so an explicit cast throws
    /// InvalidCastException if the base holds any other model type.
    /// </summary>
    Dali202ViewModelData Model
    {
        get { return ((Dali202ViewModelData)base.Model); }
    }
    Dali202ViewModelData TempModel
    {
        get { return ((Dali202ViewModelData)base.TempModel); }
    }

    #endregion

    #region IDataHandler Members

    public bool IsDataValidForSaving()
    {
        return (base.Model.IsValid);
    }

    public FeatureViewModel SetFeatureData(FeatureData data, 
                                            bool allowLoadingEnabled, 
                                            bool allowLoadingConfiguration)
    {
        // Works on a clone, so the live model is left unchanged and the caller receives the new
        // model. When allowLoadingConfiguration is false, the clone keeps the current values and
        // is only revalidated.
        Dali202ViewModelData model = (Dali202ViewModelData)Model.Clone();

        if (allowLoadingConfiguration)
        {
            model.SuspendEvents();

            // Each value is read from row 0 of the item's table, in the column named like the
            // item. The unboxing cast throws if the cell holds anything but a byte. A missing item
            // or an empty table also throws, and in that case ResumeEvents is never reached.
            model.FunctionTestInterval.Value = (byte)data.ItemData[FeatureSet.Dali202.FunctionTestInterval].FeatureData.Rows[0][FeatureSet.Dali202.FunctionTestInterval];
            model.DurationTestInterval.Value = (byte)data.ItemData[FeatureSet.Dali202.DurationTestInterval].FeatureData.Rows[0][FeatureSet.Dali202.DurationTestInterval];
            model.ProlongTime.Value = (byte)data.ItemData[FeatureSet.Dali202.ProlongTime].FeatureData.Rows[0][FeatureSet.Dali202.ProlongTime];
            model.TestExecutionTimeout.Value = (byte)data.ItemData[FeatureSet.Dali202.TestExecutionTimeout].FeatureData.Rows[0][FeatureSet.Dali202.TestExecutionTimeout];
            model.EmergencyLevel.Value = (byte)data.ItemData[FeatureSet.Dali202.EmergencyLevel].FeatureData.Rows[0][FeatureSet.Dali202.EmergencyLevel];

            model.ResumeEvents();
        }

        // Validation runs in both branches, so the returned model's validity matches whatever
        // values it ends up holding.
        model.Validate();

        return (model);
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The returned FeatureData always carries id, extension and version. Items are added only
        // when the model is valid and saving is allowed; otherwise it is returned with no items.
        FeatureData featureItem = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (Model.IsValid)
        {
            if (allowSaving)
            {
                // Each value becomes its own one-column, one-row byte table, named after the item
                // and keyed by that name in ItemData. This is the shape SetFeatureData reads back.
                // Lookup there is by name, so the order of additions here does not matter.
                FeatureItemData emergencyLevel = new FeatureItemData();
                DataTable emergencyLevelTable = new DataTable(FeatureSet.Dali202.EmergencyLevel);
                emergencyLevelTable.Columns.Add(FeatureSet.Dali202.EmergencyLevel, typeof(byte));
                emergencyLevelTable.Rows.Add(Model.EmergencyLevel.Value);
                emergencyLevel.ItemName = FeatureSet.Dali202.EmergencyLevel;
                emergencyLevel.FeatureData = emergencyLevelTable;
                featureItem.ItemData.Add(emergencyLevel.ItemName, emergencyLevel);
                FeatureItemData prolongTime = new FeatureItemData();
                DataTable prolongTimeTable = new DataTable(FeatureSet.Dali202.ProlongTime);
                prolongTimeTable.Columns.Add(FeatureSet.Dali202.ProlongTime, typeof(byte));
                prolongTimeTable.Rows.Add(Model.ProlongTime.Value);
                prolongTime.ItemName = FeatureSet.Dali202.ProlongTime;
                prolongTime.FeatureData = prolongTimeTable;
                featureItem.ItemData.Add(prolongTime.ItemName, prolongTime);
                FeatureItemData functionTestInterval = new FeatureItemData();
                DataTable functionTestIntervalTable = new DataTable(FeatureSet.Dali202.FunctionTestInterval);
                functionTestIntervalTable.Columns.Add(FeatureSet.Dali202.FunctionTestInterval, typeof(byte));
                functionTestIntervalTable.Rows.Add(Model.FunctionTestInterval.Value);
                functionTestInterval.ItemName = FeatureSet.Dali202.FunctionTestInterval;
                functionTestInterval.FeatureData = functionTestIntervalTable;
                featureItem.ItemData.Add(functionTestInterval.ItemName, functionTestInterval);
                FeatureItemData durationTestInterval = new FeatureItemData();
                DataTable durationTestIntervalTable = new DataTable(FeatureSet.Dali202.DurationTestInterval);
                durationTestIntervalTable.Columns.Add(FeatureSet.Dali202.DurationTestInterval, typeof(byte));
                durationTestIntervalTable.Rows.Add(Model.DurationTestInterval.Value);
                durationTestInterval.ItemName = FeatureSet.Dali202.DurationTestInterval;
                durationTestInterval.FeatureData = durationTestIntervalTable;
                featureItem.ItemData.Add(durationTestInterval.ItemName, durationTestInterval);
                FeatureItemData testExecutionTimeout = new FeatureItemData();
                DataTable testExecutionTimeoutTable = new DataTable(FeatureSet.Dali202.TestExecutionTimeout);
                testExecutionTimeoutTable.Columns.Add(FeatureSet.Dali202.TestExecutionTimeout, typeof(byte));
                testExecutionTimeoutTable.Rows.Add(Model.TestExecutionTimeout.Value);
                testExecutionTimeout.ItemName = FeatureSet.Dali202.TestExecutionTimeout;
                testExecutionTimeout.FeatureData = testExecutionTimeoutTable;
                featureItem.ItemData.Add(testExecutionTimeout.ItemName, testExecutionTimeout);
            }
        }
        else
        {
            // An invalid model raises an error message with a null caption, but the item-less
            // FeatureData is still returned.
            string message = String.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            string caption = null;

            base.InvokeErrorMessage(message, caption);
        }

        return (featureItem);
    }

    #endregion

    #region Configuration Handling

    public override void ReadConfiguration()
    {
        Dali202ScriptBase daliScript = (Dali202ScriptBase)Script;

        // The Values name passed here is the one HandleFeatureDataReceived matches when the read
        // results arrive.
        ExecuteReadWriteFunction(() => daliScript.QueueReadActions(ReadNode), FeatureSet.Dali202.Values);
    }

    public override void WriteConfiguration()
    {
        Dali202ScriptBase daliScript = (Dali202ScriptBase)Script;
        // The values are split into two buffers: emergency level and prolong time in a 2-byte
        // buffer, and the three test timings in a 3-byte buffer, in this index order, for
        // QueueWriteActions.
        byte[] firstData = new byte[2];

        firstData[0] = Model.EmergencyLevel.Value;
        firstData[1] = Model.ProlongTime.Value;
        byte[] secondData = new byte[3];

        secondData[0] = Model.FunctionTestInterval.Value;
        secondData[1] = Model.DurationTestInterval.Value;
        secondData[2] = Model.TestExecutionTimeout.Value;

        ExecuteReadWriteFunction(() => daliScript.QueueWriteActions(firstData, secondData, WriteNode), FeatureSet.Dali202.Values);
    }

    #endregion

    #region Public Methods

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Notifications for any other feature name are ignored.
        if (featureName == FeatureSet.Dali202.Values)
        {
            // Each table is read at row 0 with Field<byte>, which throws if the cell is null or
            // not a byte. Results go into TempModel, not Model.
            DataTable table = Script.GetData(FeatureSet.Dali202.EmergencyLevel);
            TempModel.EmergencyLevel.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.EmergencyLevel);
            table = Script.GetData(FeatureSet.Dali202.ProlongTime);
            TempModel.ProlongTime.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.ProlongTime);
            table = Script.GetData(FeatureSet.Dali202.FunctionTestInterval);
            TempModel.FunctionTestInterval.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.FunctionTestInterval);
            table = Script.GetData(FeatureSet.Dali202.DurationTestInterval);
            TempModel.DurationTestInterval.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.DurationTestInterval);
            table = Script.GetData(FeatureSet.Dali202.TestExecutionTimeout);
            TempModel.TestExecutionTimeout.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.TestExecutionTimeout);
            // The two lamp time values come only from the device; GetFeatureData and
            // WriteConfiguration do not include them.
            table = Script.GetData(FeatureSet.Dali202.LampEmergencyTime);
            TempModel.LampEmergencyTime.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.LampEmergencyTime);
            table = Script.GetData(FeatureSet.Dali202.LampTotalOperationTime);
            TempModel.LampTotalOperationTime.Value = table.Rows[0].Field<byte>(FeatureSet.Dali202.LampTotalOperationTime);
        }
    }
    #endregion
}
