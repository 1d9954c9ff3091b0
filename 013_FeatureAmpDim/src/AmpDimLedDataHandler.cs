/*
 * Moves the amp-dim LED settings (start and stop voltage, start and stop level) between the view
 * model, a one-row DataTable used for saving and loading, and the device script. GetFeatureData
 * builds that table from the live model. SetFeatureData reads a table back into a clone of the
 * model, so the live model is not changed. ReadConfiguration asks the script for values, and when
 * the script reports data under the Values name, HandleFeatureDataReceived copies it into
 * TempModel. WriteConfiguration sends the live model's four values. A table is read only if it has
 * exactly one row and all four columns; otherwise nothing changes.
 */
using FeatureAmpDim;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System;
using System.Data;
using Utility;

internal class AmpDimLedDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public AmpDimLedDataHandler(AmpDimViewModel model) : base(model, FeatureSet.AmpDimLed)
    {
    }

    private AmpDimViewModelData Configuration
    {
        get { return (AmpDimViewModelData)Model; }
    }

    private AmpDimViewModelData Temp
    {
        get { return (AmpDimViewModelData)TempModel; }
    }

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// The returned FeatureData always carries the id, extension and version. It holds no items
    /// when the model is invalid, where an error is also reported, and when allowSaving is false.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!Configuration.IsValid)
        {
            var message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(message);
            return data;
        }

        if (allowSaving)
        {
            var dataTable = CreateUplinkDataTable();

            FeatureItemData item = new FeatureItemData();
            item.ItemName = FeatureSet.AmpDimLed.Values;
            item.FeatureData = dataTable;
            // The item is stored under the Values name, which is the key SetFeatureData requires
            // when loading.
            data.ItemData.Add(item.ItemName, item);

        }

        return data;
    }

    /// <summary>
    /// Returns null after reporting an error if the Values item is missing. If
    /// allowLoadingConfiguration is false, it returns a validated copy of the current model.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.AmpDimLed.Values))
        {
            var message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(message);
            return null;
        }

        // Loading works on a clone so that a rejected or partial table never changes Model itself.
        var config = (AmpDimViewModelData)Model.Clone();
            
        if (allowLoadingConfiguration)
        {
            var item = data.ItemData[FeatureSet.AmpDimLed.Values];
            if (item.FeatureData != null && item.FeatureData.Rows.Count > 0)
                HandleUplinkDataTable(item.FeatureData, config);
        }

        // Validation runs after loading so the statuses of the returned copy reflect the loaded
        // values, not the old ones.
        config.Validate();
        return config;
    }

    public override void ReadConfiguration()
    {
        var feature = (AmpDimScript)Script;

        ExecuteReadWriteFunction(() => feature.ReadValues(ReadNode), FeatureSet.AmpDimLed.Values);
    }

    public override void WriteConfiguration()
    {
        var feature = (AmpDimScript)Script;

        // The lambda captures these locals rather than the model, so it sends the values the model
        // holds at this point.
        var startVoltage = Configuration.Values.StartVoltage.Value;
        var stopVoltage = Configuration.Values.StopVoltage.Value;
        var startLevel = Configuration.Values.StartLevel.Value;
        var stopLevel = Configuration.Values.StopLevel.Value;
        ExecuteReadWriteFunction(() => feature.WriteValues(startVoltage, stopVoltage, startLevel, stopLevel, WriteNode), FeatureSet.AmpDimLed.Values);
    }


    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.AmpDimLed.Values)
        {
            // Incoming device data goes into TempModel, not Model, so the configuration being
            // edited is left as it is.
            var dataTable = Script.GetData(FeatureSet.AmpDimLed.Values);
            HandleUplinkDataTable(dataTable, Temp);
        }
    }

    /// <summary>
    /// A table is ignored unless it has exactly one row and all four columns. Each cell is unboxed
    /// with an (int) cast, so a cell holding any other type throws instead of being converted.
    /// </summary>
    private void HandleUplinkDataTable(DataTable data, AmpDimViewModelData model)
    {
        int count = data.Rows.Count;
        const int correctCount = 1;
        if (count != correctCount)
            return;

        bool isValid = IsValidData(data);

        if (!isValid)
        {
            return;
        }

        int startVoltage = (int)data.Rows[0][FeatureSet.AmpDimLed.StartVoltage];
        int stopVoltage = (int)data.Rows[0][FeatureSet.AmpDimLed.StopVoltage];
        int startLevel = (int)data.Rows[0][FeatureSet.AmpDimLed.StartLevel];
        int stopLevel = (int)data.Rows[0][FeatureSet.AmpDimLed.StopLevel];

        model.Values.StartVoltage.Value = startVoltage;
        model.Values.StopVoltage.Value = stopVoltage;
        model.Values.StartLevel.Value = startLevel;
        model.Values.StopLevel.Value = stopLevel;
    }

    private bool IsValidData(DataTable data)
    {
        if (!data.Columns.Contains(FeatureSet.AmpDimLed.StopLevel) || !data.Columns.Contains(FeatureSet.AmpDimLed.StopVoltage) ||
            !data.Columns.Contains(FeatureSet.AmpDimLed.StartLevel) || !data.Columns.Contains(FeatureSet.AmpDimLed.StartVoltage))
            return false;

        return true;

    }


    /// <summary>
    /// The column order here (StopLevel, StopVoltage, StartLevel, StartVoltage) must match the
    /// argument order of Rows.Add below, or values land in the wrong columns. Readers look columns
    /// up by name, so this is the only place where the order matters.
    /// </summary>
    private DataTable CreateUplinkDataTable()
    {
        DataTable dataTable = new DataTable(FeatureSet.AmpDimLed.Values);
        dataTable.Columns.Add(FeatureSet.AmpDimLed.StopLevel, typeof (int));
        dataTable.Columns.Add(FeatureSet.AmpDimLed.StopVoltage, typeof (int));
        dataTable.Columns.Add(FeatureSet.AmpDimLed.StartLevel, typeof (int));
        dataTable.Columns.Add(FeatureSet.AmpDimLed.StartVoltage, typeof (int));


        var stopLevel = Configuration.Values.StopLevel.Value;
        var stopVoltage = Configuration.Values.StopVoltage.Value;
        var startLevel = Configuration.Values.StartLevel.Value;
        var startVoltage = Configuration.Values.StartVoltage.Value;

        dataTable.Rows.Add(stopLevel, stopVoltage, startLevel, startVoltage);
        return dataTable;
    }
}
