/*
 * Keeps three emergency settings of a network node (a level from 0 to 50, an enabled flag and a
 * dimming flag) and moves them between the device, the view model and saved feature files. Device
 * reads and writes run from the handler's Read and Write methods through ExecuteReadWriteFunction
 * into the script's Request methods. Each Request method clears the item's table and queues the
 * matching abstract On method. When the script reports data for an item, HandleFeatureDataReceived
 * copies row 0 into TempModel. For files, GetFeatureData builds one-row tables, and SetFeatureData
 * reads them back into a clone of Model.
 */
using System;
using CommLayer;
using CommLayerInterface;
using FeatureEmergency;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// Base for the scripts that do emergency reads and writes. Each item keeps its own single-column
/// table in FeatureData, with the table, its column and its key all using the item name.
/// </summary>
internal abstract class EmergencyScript : FeatureScript
{
    /// <summary>
    /// All three tables are added here because every Request and Add method later looks them up by
    /// item name.
    /// </summary>
    protected EmergencyScript(ICommunicationManager commManager) : base(commManager, null)
    {
        // Setup emergency level
        var emergencyLevelTable = new System.Data.DataTable(FeatureSet.Emergency.EmergencyLevel);
        emergencyLevelTable.Columns.Add(FeatureSet.Emergency.EmergencyLevel, typeof(int));
        base.FeatureData.Add(FeatureSet.Emergency.EmergencyLevel, emergencyLevelTable);

        // Setup emergency enabled
        var emergencyEnabledTable = new System.Data.DataTable(FeatureSet.Emergency.EmergencyEnabled);
        emergencyEnabledTable.Columns.Add(FeatureSet.Emergency.EmergencyEnabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.Emergency.EmergencyEnabled, emergencyEnabledTable);

        // Setup dimming emergency enabled
        var emergencyDimmingEnabledTable = new System.Data.DataTable(FeatureSet.Emergency.EmergencyDimmingEnabled);
        emergencyDimmingEnabledTable.Columns.Add(FeatureSet.Emergency.EmergencyDimmingEnabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.Emergency.EmergencyDimmingEnabled, emergencyDimmingEnabledTable);
    }

    internal void RequestReadLevel(NetworkNode node)
    {
        // Clearing before queuing drops rows from an earlier action, so after the queued read the
        // table holds only what the implementation adds.
        base.FeatureData[FeatureSet.Emergency.EmergencyLevel].Clear();
        // The lambda captures node, and the action is tagged with the item name and Read status.
        base.QueueAction(() => OnReadLevel(node), FeatureSet.Emergency.EmergencyLevel, ReadWriteStatus.Read, node);
    }

    internal void RequestReadEnabled(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyEnabled].Clear();
        base.QueueAction(() => OnReadEnabled(node), FeatureSet.Emergency.EmergencyEnabled, ReadWriteStatus.Read, node);
    }

    internal void RequestReadDimming(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyDimmingEnabled].Clear();
        base.QueueAction(() => OnReadDimming(node), FeatureSet.Emergency.EmergencyDimmingEnabled, ReadWriteStatus.Read, node);
    }

    internal void RequestWriteLevel(int emergencyLevel, NetworkNode node)
    {
        // Values outside 0 to 50 are rejected before anything is queued or cleared.
        if (emergencyLevel < 0 || emergencyLevel > 50)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Emergency Level", "0-50"));

        // For example, 50 is queued, while 51 or -1 throws before this Clear runs, so the rows
        // from the previous action remain.
        base.FeatureData[FeatureSet.Emergency.EmergencyLevel].Clear();
        base.QueueAction(() => OnWriteLevel(emergencyLevel, node), FeatureSet.Emergency.EmergencyLevel, ReadWriteStatus.Write, node);
    }

    internal void RequestWriteEnabled(bool featureEnabled, NetworkNode node)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyEnabled].Clear();
        base.QueueAction(() => OnWriteEnabled(featureEnabled, node), FeatureSet.Emergency.EmergencyEnabled, ReadWriteStatus.Write, node);
    }

    internal void RequestWriteDimming(bool dimingEnabled, NetworkNode node)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyDimmingEnabled].Clear();
        base.QueueAction(() => OnWriteDimming(dimingEnabled, node), FeatureSet.Emergency.EmergencyDimmingEnabled, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Implementations call these to record a value. Each call appends one row, so one call per
    /// action leaves the result in row 0, where the handler reads it.
    /// </summary>
    protected void AddLevelRow(int emergencyLevel)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyLevel].Rows.Add(emergencyLevel);
    }

    protected void AddEnabledRow(bool emergencyEnabled)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyEnabled].Rows.Add(emergencyEnabled);
    }

    protected void AddDimmingRow(bool emergencyDimmingEnabled)
    {
        base.FeatureData[FeatureSet.Emergency.EmergencyDimmingEnabled].Rows.Add(emergencyDimmingEnabled);
    }

    /// <summary>
    /// These are queued by the Request methods with their arguments captured.
    /// </summary>
    protected abstract void OnWriteLevel(int emergencyLevel, NetworkNode node);

    protected abstract void OnReadLevel(NetworkNode node);

    protected abstract void OnReadEnabled(NetworkNode node);

    protected abstract void OnReadDimming(NetworkNode node);

    protected abstract void OnWriteDimming(bool dimmingEnabled, NetworkNode node);

    protected abstract void OnWriteEnabled(bool featureEnabled, NetworkNode node);
}

/// <summary>
/// Connects the emergency view model to the script and to saved feature data. Device results land
/// in TempModel, and loaded file data goes into a clone of Model.
/// </summary>
internal class EmergencyDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Typed views of the base models; the cast throws InvalidCastException if the base holds
    /// another type.
    /// </summary>
    private EmergencyViewModelData Model { get { return (EmergencyViewModelData)base.Model; } }
    private EmergencyViewModelData TempModel { get { return (EmergencyViewModelData)base.TempModel; } }

    public EmergencyDataHandler(EmergencyViewModel viewModel) : base(viewModel, Utility.FeatureSet.Emergency)
    {

    }

    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }

    /// <summary>
    /// Gives the four items SetFeatureData reads back, each a one-row table named like the item;
    /// the last one tells the unit the level is saved in.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The result carries id, extension and version even when no items are added below.
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        // With an invalid model, an error is reported and the result has no items, so
        // SetFeatureData would reject it as incomplete.
        if (!Model.IsValid)
        {
            this.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
            return data;
        }

        // With saving disallowed, the caller gets an empty item set without any error message.
        if (!allowSaving)
            return data;

        AddItem(data, FeatureSet.Emergency.EmergencyLevel, typeof(int), Model.EmergencyLevel.Value);
        AddItem(data, FeatureSet.Emergency.EmergencyEnabled, typeof(bool), Model.FeatureEnabled);
        AddItem(data, FeatureSet.Emergency.EmergencyDimmingEnabled, typeof(bool), Model.DimmingEnabled.Value);
        // Stores the unit the level was kept in, so SetFeatureData can convert it when the loading
        // model uses the other unit.
        AddItem(data, FeatureSet.Emergency.EmergencyLevelInArcPower, typeof(bool), Model.LevelInArcPower);
        return data;
    }

    /// <summary>
    /// Builds a table with one column and one row, both named by the item, matching the
    /// Rows[0][itemName] lookup in SetFeatureData.
    /// </summary>
    private static void AddItem(FeatureData data, string itemName, Type type, object value)
    {
        var table = new System.Data.DataTable(itemName);
        table.Columns.Add(itemName, type);
        table.Rows.Add(value);
        data.ItemData.Add(itemName, new FeatureItemData { ItemName = itemName, FeatureData = table });
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // All four items must be present even when the model has no dimming option. Any missing
        // key reports an error and returns null instead of a model.
        if (!data.ItemData.ContainsKey(FeatureSet.Emergency.EmergencyLevel) ||
            !data.ItemData.ContainsKey(FeatureSet.Emergency.EmergencyEnabled) ||
            !data.ItemData.ContainsKey(FeatureSet.Emergency.EmergencyDimmingEnabled) ||
            !data.ItemData.ContainsKey(FeatureSet.Emergency.EmergencyLevelInArcPower))
        {
            var error = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            this.InvokeErrorMessage(error, null);
            return null;
        }

        // Values go into a clone, so the live Model stays untouched by the load.
        var emergencyData = (EmergencyViewModelData)Model.Clone();

        var temp = data.ItemData[FeatureSet.Emergency.EmergencyLevel];
        // The unboxing casts expect the int and bool column types that GetFeatureData writes; a
        // stored value of another type throws InvalidCastException.
        emergencyData.EmergencyLevel.Value = (int)temp.FeatureData.Rows[0][FeatureSet.Emergency.EmergencyLevel];

        temp = data.ItemData[FeatureSet.Emergency.EmergencyEnabled];
        emergencyData.FeatureEnabled = (bool)temp.FeatureData.Rows[0][FeatureSet.Emergency.EmergencyEnabled];

        temp = data.ItemData[FeatureSet.Emergency.EmergencyLevelInArcPower];
        var levelInArcpower = (bool)temp.FeatureData.Rows[0][FeatureSet.Emergency.EmergencyLevelInArcPower];

        // Conversion happens only when the file's flag differs from Model's. A file flag of true
        // goes through ArcPowerToLightLevel, and false goes through LightLevelToArcPower.
        if (levelInArcpower != Model.LevelInArcPower)
        {
            if (levelInArcpower)
                emergencyData.EmergencyLevel.Value = Dali.ArcPowerToLightLevel(emergencyData.EmergencyLevel.Value);
            else
                emergencyData.EmergencyLevel.Value = Dali.LightLevelToArcPower(emergencyData.EmergencyLevel.Value);
        }

        // Without the dimming option the stored dimming value is ignored, and the clone keeps
        // Model's value.
        if (Model.HasDimmingOption)
        {
            temp = data.ItemData[FeatureSet.Emergency.EmergencyDimmingEnabled];
            emergencyData.DimmingEnabled.Value = (bool)temp.FeatureData.Rows[0][FeatureSet.Emergency.EmergencyDimmingEnabled];
        }

        // Validation runs after every value, including a converted level, has been set.
        emergencyData.Validate();

        return emergencyData;
    }

    /// <summary>
    /// The enabled flag is read separately by ReadEnabled, and dimming is read only for models with
    /// that option.
    /// </summary>
    public override void ReadConfiguration()
    {
        var emergencyScript = (EmergencyScript)base.Script;
        base.ExecuteReadWriteFunction(() => emergencyScript.RequestReadLevel(ReadNode), FeatureSet.Emergency.EmergencyLevel);
        if (Model.HasDimmingOption)
            base.ExecuteReadWriteFunction(() => emergencyScript.RequestReadDimming(ReadNode), FeatureSet.Emergency.EmergencyDimmingEnabled);
    }

    public override void ReadEnabled()
    {
        var emergencyScript = (EmergencyScript)base.Script;
        base.ExecuteReadWriteFunction(() => emergencyScript.RequestReadEnabled(ReadNode), FeatureSet.Emergency.EmergencyEnabled);
    }

    public override void WriteConfiguration()
    {
        var emergencyScript = (EmergencyScript)base.Script;
        // The lambda reads Model.EmergencyLevel.Value when it runs. RequestWriteLevel then throws
        // for values outside 0 to 50.
        base.ExecuteReadWriteFunction(() => emergencyScript.RequestWriteLevel(Model.EmergencyLevel.Value, WriteNode), FeatureSet.Emergency.EmergencyLevel);
        if (Model.HasDimmingOption)
            base.ExecuteReadWriteFunction(() => emergencyScript.RequestWriteDimming(Model.DimmingEnabled.Value, WriteNode), FeatureSet.Emergency.EmergencyDimmingEnabled);
    }

    public override void WriteEnabled()
    {
        var emergencyScript = (EmergencyScript)base.Script;
        base.ExecuteReadWriteFunction(() => emergencyScript.RequestWriteEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.Emergency.EmergencyEnabled);
    }

    /// <summary>
    /// Copies row 0 of the named item's table into TempModel, not Model. Names other than the three
    /// items are ignored, and an empty table throws at Rows[0].
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        var scriptData = base.Script.GetData(featureName);

        if (featureName == FeatureSet.Emergency.EmergencyLevel)
        {
            TempModel.EmergencyLevel.Value = (int)scriptData.Rows[0][FeatureSet.Emergency.EmergencyLevel];
        }
        else if (featureName == FeatureSet.Emergency.EmergencyEnabled)
        {
            TempModel.FeatureEnabled = (bool)scriptData.Rows[0][FeatureSet.Emergency.EmergencyEnabled];
        }
        else if (featureName == FeatureSet.Emergency.EmergencyDimmingEnabled)
        {
            TempModel.DimmingEnabled.Value = (bool)scriptData.Rows[0][FeatureSet.Emergency.EmergencyDimmingEnabled];
        }

    }
}
