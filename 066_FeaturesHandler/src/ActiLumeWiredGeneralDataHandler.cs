/*
 * Moves the wired ActiLume general and night-mode settings between three places: the view-model
 * data, a file format made of named one-row DataTables, and the device script. GetFeatureData
 * turns Model into two items, Values and NightModeValues, and SetFeatureData turns those items
 * back into a validated clone of Model. ReadConfiguration asks the script for both groups, and
 * HandleFeatureDataReceived copies each returned table into TempModel, keeping device reads apart
 * from the edited Model. WriteConfiguration sends Model through the two Write*Data builders. The
 * two table names work as file item keys, as script request names and as callback names.
 */
using FeatureGenerics.DataHandler;
using FeaturesHandler.Scripts.ActiLume;
using FeaturesHandler.ViewModel;
using System.Data;
using Utility;

/// <summary>
/// Acts both as the feature's device data handler through the base class and as its file handler
/// through IFileDataHandler.
/// </summary>
internal class ActiLumeWiredGeneralDataHandler : FeatureGenerics.DataHandler.FeatureDataHandlerBase, FeatureGenerics.DataHandler.IFileDataHandler
{
    /// <summary>
    /// The base receives the view model and the ActiLumeWiredGeneral feature id, and it supplies
    /// Model, TempModel, Script and FeatureId to the members below.
    /// </summary>
    public ActiLumeWiredGeneralDataHandler(FeaturesHandler.ViewModel.ActiLumeWiredGeneralViewModel viewModel)
        : base(viewModel, Utility.FeatureSet.ActiLumeWiredGeneral)
    {
    }
    /// <summary>
    /// Typed view of base.Model; the cast throws InvalidCastException if the base holds any other
    /// model type.
    /// </summary>
    private FeaturesHandler.ViewModel.ActiLumeWiredGeneralViewModelData ModelData
    {
        get
        {
            return (FeaturesHandler.ViewModel.ActiLumeWiredGeneralViewModelData)base.Model;
        }
    }
    /// <summary>
    /// Typed view of base.TempModel, which HandleFeatureDataReceived fills from device reads.
    /// </summary>
    private FeaturesHandler.ViewModel.ActiLumeWiredGeneralViewModelData TempModelData
    {
        get
        {
            return (FeaturesHandler.ViewModel.ActiLumeWiredGeneralViewModelData)base.TempModel;
        }
    }
    /// <summary>
    /// Saving is allowed exactly when the current Model reports itself valid.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }
    /// <summary>
    /// A valid Model gives a FeatureData holding two items, each with a single row. An invalid
    /// Model raises an error message and returns the same header object with no items, so the
    /// caller still gets a non-null result.
    /// </summary>
    public FeatureGenerics.DataHandler.FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureGenerics.DataHandler.FeatureData b = new FeatureGenerics.DataHandler.FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);
        if (base.Model.IsValid)
        {
            FeatureGenerics.DataHandler.FeatureItemData c = new FeatureGenerics.DataHandler.FeatureItemData();

            // The table name equals the item key set below, and SetFeatureData looks the item up
            // by that key.
            c.FeatureData = new DataTable(FeatureSet.ActiLumeWiredGeneral.Values);
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.Configuration, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.Mode, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.IrChannel, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.Region, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.OccupancySharing, typeof(int));
            // Column types must match the Field<T> calls in SetFeatureData; for example, reading
            // this bool column with Field<int> would throw InvalidCastException.
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.LocalDaylightSensing, typeof(bool));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.LocalPresenceSensing, typeof(bool));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.PresenceSensorSensitivity, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.SendHvacMessages, typeof(bool));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.DaliOccupancyReporting, typeof(bool));

            // Rows.Add assigns values by position, so this argument order must follow the column
            // order above. CalibratedSetpoint has no column, so the file does not carry it.
            c.FeatureData.Rows.Add(
                ModelData.Configuration.Value,
                ModelData.Mode.Value,
                ModelData.IrChannel.Value,
                ModelData.Region.Value,
                ModelData.OccupancySharing.Value,
                ModelData.LocalDaylightSensing.Value,
                ModelData.LocalPresenceSensing.Value,
                ModelData.PresenceSensorSensitivity.Value,
                ModelData.SendHvacMessages.Value,
                ModelData.DaliOccupancyReporting.Value);

            c.ItemName = Utility.FeatureSet.ActiLumeWiredGeneral.Values;

            b.ItemData.Add(c.ItemName, c);

            // A new FeatureItemData is needed here, because reusing the first one would overwrite
            // the item already added to ItemData.
            c = new FeatureGenerics.DataHandler.FeatureItemData();

            c.FeatureData = new DataTable(FeatureSet.ActiLumeWiredGeneral.NightModeValues);
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.NightModeHoldTime, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.NightModeBackgroundLevel, typeof(int));
            c.FeatureData.Columns.Add(FeatureSet.ActiLumeWiredGeneral.NightModeProlongTime, typeof(int));

            c.FeatureData.Rows.Add(
                ModelData.NightModeHoldTime.Value,
                ModelData.NightModeBackgroundLevel.Value,
                ModelData.NightModeProlongTime.Value);

            c.ItemName = Utility.FeatureSet.ActiLumeWiredGeneral.NightModeValues;
            b.ItemData.Add(c.ItemName, c);
            return b;
        }
        else
        {
            // The message names the feature id, and the returned FeatureData is left empty.
            this.InvokeErrorMessage(string.Format(FeaturesHandler.DataHandler.DataHandlerStrings.SaveFeatureErrorFormat, this.FeatureId), null);
            return b;
        }
    }
    /// <summary>
    /// Changes go into a clone, so the live Model stays untouched whatever happens. The method
    /// returns the validated clone, or null with an error message when the file has no Values item.
    /// The two allowLoading flags are not consulted here.
    /// </summary>
    public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureGenerics.DataHandler.FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (data.ItemData.ContainsKey(Utility.FeatureSet.ActiLumeWiredGeneral.Values))
        {
            FeaturesHandler.ViewModel.ActiLumeWiredGeneralViewModelData b = (ActiLumeWiredGeneralViewModelData)base.Model.Clone();

            FeatureGenerics.DataHandler.FeatureItemData c = data.ItemData[FeatureSet.ActiLumeWiredGeneral.Values];
            // Only the first row of each table is read, which matches the single row that
            // GetFeatureData writes.
            b.Configuration.Value = c.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.Configuration);
            b.Mode.Value = c.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.Mode);
            b.IrChannel.Value = c.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.IrChannel);
            b.Region.Value = c.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.Region);
            b.OccupancySharing.Value = c.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.OccupancySharing);
            b.LocalDaylightSensing.Value = c.FeatureData.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.LocalDaylightSensing);
            b.LocalPresenceSensing.Value = c.FeatureData.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.LocalPresenceSensing);
            b.PresenceSensorSensitivity.Value = c.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.PresenceSensorSensitivity);
            b.SendHvacMessages.Value = c.FeatureData.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.SendHvacMessages);
            b.DaliOccupancyReporting.Value = c.FeatureData.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.DaliOccupancyReporting);

            // Night-mode values come from the second item, which is keyed by NightModeValues.
            FeatureGenerics.DataHandler.FeatureItemData d = data.ItemData[FeatureSet.ActiLumeWiredGeneral.NightModeValues];
            b.NightModeHoldTime.Value = d.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.NightModeHoldTime);
            b.NightModeBackgroundLevel.Value = d.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.NightModeBackgroundLevel);
            b.NightModeProlongTime.Value = d.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.NightModeProlongTime);

            // Validation runs once, after every field from both tables has been copied into the
            // clone.
            b.Validate();

            return b;
        }
        else
        {
            this.InvokeErrorMessage(string.Format(FeaturesHandler.DataHandler.DataHandlerStrings.LoadFeatureErrorFormat, this.FeatureId), null);
            return null;
        }
    }
    /// <summary>
    /// Each request is tagged with one of the two names that HandleFeatureDataReceived tells apart.
    /// </summary>
    public override void ReadConfiguration()
    {
        ActiLumeWiredFeature actilumeScript = (ActiLumeWiredFeature)base.Script;

        this.ExecuteReadWriteFunction(() => actilumeScript.RequestGeneralRead(ReadNode), FeatureSet.ActiLumeWiredGeneral.Values);
        this.ExecuteReadWriteFunction(() => actilumeScript.RequestNightModeRead(ReadNode), FeatureSet.ActiLumeWiredGeneral.NightModeValues);
    }
    /// <summary>
    /// Writes send the values in Model, not those in TempModel. The general group goes out before
    /// the night-mode group.
    /// </summary>
    public override void WriteConfiguration()
    {
        var actilumeScript = (ActiLumeWiredFeature)base.Script;

        this.ExecuteReadWriteFunction(() => actilumeScript.WriteGeneralSettings(WriteGeneralData(), WriteNode), FeatureSet.ActiLumeWiredGeneral.Values);
        this.ExecuteReadWriteFunction(() => actilumeScript.WriteNightModeSettings(WriteNightModeData(), WriteNode), FeatureSet.ActiLumeWiredGeneral.NightModeValues);
    }

    /// <summary>
    /// Results land only in TempModel, so a device read never overwrites the user's edits in Model
    /// directly. A name matching neither group is ignored, although the table is still fetched
    /// first.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable table = this.Script.GetData(featureName);
        if (featureName == FeatureSet.ActiLumeWiredGeneral.Values)
        {
            TempModelData.Configuration.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.Configuration);
            TempModelData.Mode.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.Mode);
            TempModelData.IrChannel.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.IrChannel);
            TempModelData.Region.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.Region);
            // CalibratedSetpoint comes only from the device; the file methods above neither store
            // nor restore it.
            TempModelData.CalibratedSetpoint.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.CalibratedSetpoint);
            TempModelData.OccupancySharing.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.OccupancySharing);
            TempModelData.LocalDaylightSensing.Value = table.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.LocalDaylightSensing);
            TempModelData.LocalPresenceSensing.Value = table.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.LocalPresenceSensing);
            TempModelData.PresenceSensorSensitivity.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.PresenceSensorSensitivity);
            TempModelData.SendHvacMessages.Value = table.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.SendHvacMessages);
            TempModelData.DaliOccupancyReporting.Value = table.Rows[0].Field<bool>(FeatureSet.ActiLumeWiredGeneral.DaliOccupancyReporting);
        }
        else if (featureName == FeatureSet.ActiLumeWiredGeneral.NightModeValues)
        {
            // Night-mode reading is shared through ReadNightModeNode, which takes the target model
            // as a parameter.
            ReadNightModeNode(table, TempModelData);
        }
    }

    /// <summary>
    /// Model fields are copied onto the script's property names as paired here. For example,
    /// Configuration goes to Level, Mode to Step, SendHvacMessages to IsActive and
    /// CalibratedSetpoint to Count, so whatever CalibratedSetpoint holds in Model is sent back to
    /// the device.
    /// </summary>
    private ActiLumeWiredGeneralData WriteGeneralData()
    {
        ActiLumeWiredGeneralData c = new ActiLumeWiredGeneralData();

        c.IsActive = this.ModelData.SendHvacMessages.Value;
        c.Level = this.ModelData.Configuration.Value;
        c.Step = this.ModelData.Mode.Value;
        c.Offset = this.ModelData.IrChannel.Value;
        c.Duration = this.ModelData.Region.Value;
        c.Interval = this.ModelData.OccupancySharing.Value;
        c.IsEnabled = this.ModelData.LocalDaylightSensing.Value;
        c.IsVisible = this.ModelData.LocalPresenceSensing.Value;
        c.Priority = this.ModelData.PresenceSensorSensitivity.Value;
        c.Count = this.ModelData.CalibratedSetpoint.Value;
        c.IsLocked = this.ModelData.DaliOccupancyReporting.Value;
        return c;
    }

    /// <summary>
    /// NightModeHoldTime goes to StartHour, NightModeBackgroundLevel to EndHour and
    /// NightModeProlongTime to Intensity.
    /// </summary>
    private ActiLumeWiredNightModeData WriteNightModeData()
    {
        ActiLumeWiredNightModeData c = new ActiLumeWiredNightModeData();

        c.StartHour = this.ModelData.NightModeHoldTime.Value;
        c.EndHour = this.ModelData.NightModeBackgroundLevel.Value;
        c.Intensity = this.ModelData.NightModeProlongTime.Value;
        return c;
    }

    /// <summary>
    /// Copies row 0 of a night-mode table into the given model. The assignments are independent, so
    /// their order does not matter, and a table with no rows throws on Rows[0].
    /// </summary>
    private void ReadNightModeNode(DataTable table, ActiLumeWiredGeneralViewModelData model)
    {
        model.NightModeHoldTime.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.NightModeHoldTime);
        model.NightModeProlongTime.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.NightModeProlongTime);
        model.NightModeBackgroundLevel.Value = table.Rows[0].Field<int>(FeatureSet.ActiLumeWiredGeneral.NightModeBackgroundLevel);
    }
}
