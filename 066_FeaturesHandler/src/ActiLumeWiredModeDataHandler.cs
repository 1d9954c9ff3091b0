/*
 * Moves the wired-mode lighting configuration between three places: the view-model data,
 * DataTables for saving to and loading from files, and the device script that reads, writes and
 * resets parameters on the device. File export turns Model into a FeatureData of named DataTable
 * items. File import fills a clone of Model and returns it, so the live model stays as it is.
 * Device reads come back by item name through HandleFeatureDataReceived and land in TempModel.
 * Device writes convert Model into the script's data objects. All four paths handle the same
 * sections in the same order: general values, group values, group-based linking, then mode-based
 * linking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DeviceLayerInterface;

using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler;
using FeaturesHandler.Scripts.ActiLume;
using FeaturesHandler.ViewModel;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.DataHandler;

using Utility;

/// <summary>
/// One item name in FeatureSet.ActiLumeWiredMode labels each section, for file items and for device
/// calls alike. A new section needs that name in the export, the import, the three device
/// operations and the dispatch in HandleFeatureDataReceived.
/// </summary>
internal class ActiLumeWiredModeDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Stored in place of the prolong timer when ProlongTimeInfinite is set. ImportGeneralData
    /// turns it back into ProlongTimer 0 with the infinite flag true.
    /// </summary>
    private const int PROLONG_TIME_INFINITE_VALUE = 255;

    /// <summary>
    /// Used only by ImportGeneralData, whose display name and version pick the device defaults for
    /// missing grace and retention columns.
    /// </summary>
    private readonly IDevice _device;

    public ActiLumeWiredModeDataHandler(ActiLumeWiredModeViewModel viewModel, IDevice device)
        : base(viewModel, FeatureSet.ActiLumeWiredMode) 
    {
        _device = device;  
    }

    #region Properties

    /// <summary>
    /// Casts the base model on every access, so the base must hold an
    /// ActiLumeWiredModeViewModelData or each use throws InvalidCastException.
    /// </summary>
    private ActiLumeWiredModeViewModelData Model
    {
        get { return (ActiLumeWiredModeViewModelData) base.Model; }
    }

    /// <summary>
    /// Device reads are imported into this model, not into Model.
    /// </summary>
    private ActiLumeWiredModeViewModelData TempModel
    {
        get { return (ActiLumeWiredModeViewModelData) base.TempModel; }
    }

    #endregion
    
    #region IFileDataHandler Implementation
    
    /// <summary>
    /// GetFeatureData checks the same flag and refuses to fill in items when it is false.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    // This method returns the actual configured model data, not changes in the view.
    public FeatureGenerics.DataHandler.FeatureData GetFeatureData(bool allowSaving)
    {
        var viewModel = (ActiLumeWiredModeViewModel)base.Model;

        // All three tables are built before the validity check, so an invalid model still pays for
        // the export even though it discards the tables.
        var generalData = ExportGeneralDataAsDataTable();
        var groupData = ExportGroupDataAsDataTable();
        var groupBasedLinkingData = ExportGroupBasedLinkingValuesAsDataTable(viewModel.GroupBasedLinkingValues);

        // When the model is invalid, this object goes back with an empty ItemData after the error
        // message is shown.
        var featureData = new FeatureGenerics.DataHandler.FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (Model.IsValid == false)
        {
            InvokeErrorMessage(Languages.Strings.Error_CanNotSave_AlertMessage, null);
            return featureData;
        }

        var generalFeatureItemData = new FeatureGenerics.DataHandler.FeatureItemData();
        generalFeatureItemData.FeatureData = generalData;
        generalFeatureItemData.ItemName = FeatureSet.ActiLumeWiredMode.GeneralValues;
        featureData.ItemData.Add(generalFeatureItemData.ItemName, generalFeatureItemData);

        var groupFeatureItemData = new FeatureGenerics.DataHandler.FeatureItemData();
        groupFeatureItemData.FeatureData = groupData;
        groupFeatureItemData.ItemName = FeatureSet.ActiLumeWiredMode.GroupValues;
        featureData.ItemData.Add(groupFeatureItemData.ItemName, groupFeatureItemData);

        var groupBasedLinkingFeatureItemData = new FeatureGenerics.DataHandler.FeatureItemData();
        groupBasedLinkingFeatureItemData.FeatureData = groupBasedLinkingData;
        groupBasedLinkingFeatureItemData.ItemName = FeatureSet.ActiLumeWiredMode.GroupBasedLinking;
        featureData.ItemData.Add(groupBasedLinkingFeatureItemData.ItemName, groupBasedLinkingFeatureItemData);

        // The mode-based linking item is written only with full functionality. The group-based
        // linking item above is always written, whatever HasGroupBasedLinking says.
        if (viewModel.FullFunctionality == true)
        {
            // Mode-based values reuse the single-column table layout of the group-based export.
            var modeBasedLinkingData = ExportGroupBasedLinkingValuesAsDataTable(viewModel.ModeBasedLinkingValues);

            var modeBasedLinkingFeatureItemData = new FeatureGenerics.DataHandler.FeatureItemData();
            modeBasedLinkingFeatureItemData.FeatureData = modeBasedLinkingData;
            modeBasedLinkingFeatureItemData.ItemName = FeatureSet.ActiLumeWiredMode.ModeBasedLinking;
            featureData.ItemData.Add(modeBasedLinkingFeatureItemData.ItemName, modeBasedLinkingFeatureItemData);
        }
        
        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureGenerics.DataHandler.FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Only general and group items are required. Either linking item may be missing, and its
        // values in the clone then stay as they are.
        if (!data.ItemData.ContainsKey(FeatureSet.ActiLumeWiredMode.GeneralValues) || !data.ItemData.ContainsKey(FeatureSet.ActiLumeWiredMode.GroupValues))
        {
            string message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
            InvokeErrorMessage(message, null);
            return null;
        }

        // Works on a clone, so a failed or partial load leaves Model unchanged until the caller
        // applies the returned model.
        var model = (ActiLumeWiredModeViewModelData)Model.Clone();

        var generalData = data.ItemData[FeatureSet.ActiLumeWiredMode.GeneralValues];
        ImportGeneralData(generalData.FeatureData, model);

        var groupData = data.ItemData[FeatureSet.ActiLumeWiredMode.GroupValues];
        ImportGroupData(groupData.FeatureData, model);

        // These columns are already read, or given device defaults, in ImportGeneralData. This
        // block copies them again from the file when they are present under the wired-mode column
        // names.
        if (model.FullFunctionality != false)
        {
            if (generalData.FeatureData.Columns.Contains(FeatureSet.ActiLumeWiredMode.GraceTimer))
            {
                model.GraceTimer.Value = (int)generalData.FeatureData.Rows[0][FeatureSet.ActiLumeWiredMode.GraceTimer];
            }

            if (generalData.FeatureData.Columns.Contains(FeatureSet.ActiLumeWiredMode.GraceFading))
            {
                model.GraceFading.Value = (bool)generalData.FeatureData.Rows[0][FeatureSet.ActiLumeWiredMode.GraceFading];
            }

            if (generalData.FeatureData.Columns.Contains(FeatureSet.ActiLumeWiredMode.RetentionTime))
            {
                model.RetentionTime.Value = (int)generalData.FeatureData.Rows[0][FeatureSet.ActiLumeWiredMode.RetentionTime];
            }
        }

        // Linking items are read only if the current Model supports them. An item in the file is
        // ignored otherwise.
        if (Model.HasGroupBasedLinking)
        {
            if (data.ItemData.ContainsKey(FeatureSet.ActiLumeWiredMode.GroupBasedLinking))
            {
                var groupBasedLinkingData = data.ItemData[FeatureSet.ActiLumeWiredMode.GroupBasedLinking];
                ImportGroupBasedLinkingData(groupBasedLinkingData.FeatureData, model);
            }
        }
        
        if (model.FullFunctionality == true && Model.HasModeBasedLinking == true)
        {
           if (data.ItemData.ContainsKey(FeatureSet.ActiLumeWiredMode.ModeBasedLinking))
            {
                var modeBasedLinkingData = data.ItemData[FeatureSet.ActiLumeWiredMode.ModeBasedLinking];
                ImportModeBasedLinkingData(modeBasedLinkingData.FeatureData, model);
            }
        }

        // Validates the imported clone. The clone is returned even if it turns out invalid, so the
        // caller has to check it.
        model.Validate();

        return model;
    }

    #endregion
    
    #region IFeatureDataHandler implementation
        
    /// <summary>
    /// Resets sections in the same order and under the same conditions as read and write, each one
    /// through the write node.
    /// </summary>
    public override void ResetConfiguration()
    {

        var modeScript = (IFeatActiLumeWiredMode) Script;
        ExecuteReadWriteFunction(() => modeScript.ResetGeneralParameters(Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.GeneralValues);

        ExecuteReadWriteFunction(() => modeScript.ResetGroupParameters(Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.GroupValues);

        if (Model.HasGroupBasedLinking)
        {
            ExecuteReadWriteFunction(() => modeScript.ResetGroupBasedLinkingValues(Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.GroupBasedLinking);
        }

        if (Model.FullFunctionality == true && Model.HasModeBasedLinking == true)
        {
            ExecuteReadWriteFunction(() => modeScript.ResetModeBasedLinkingValues(Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.ModeBasedLinking);
        }
    }

    /// <summary>
    /// Each call asks the script to read one section. The results come back by item name to
    /// HandleFeatureDataReceived and are stored in TempModel.
    /// </summary>
    public override void ReadConfiguration()
    {
        var modeScript = (IFeatActiLumeWiredMode) Script;

        ExecuteReadWriteFunction(() => modeScript.ReadGeneralParameters(Model.Mode, ReadNode), FeatureSet.ActiLumeWiredMode.GeneralValues);

        // Four groups, or five when the model has group 5. The same count is passed to the group
        // write.
        int numberOfGroups = GetNumberOfGroups(Model);
        ExecuteReadWriteFunction(() => modeScript.ReadGroupParameters(Model.Mode, numberOfGroups, ReadNode), FeatureSet.ActiLumeWiredMode.GroupValues);

        if (Model.HasGroupBasedLinking)
        {
            ExecuteReadWriteFunction(() => modeScript.ReadGroupBasedLinkingValues(Model.Mode, ReadNode), FeatureSet.ActiLumeWiredMode.GroupBasedLinking);
        }

        if (Model.FullFunctionality == true && Model.HasModeBasedLinking == true)
        {
           ExecuteReadWriteFunction(() => modeScript.ReadModeBasedLinkingValues(Model.Mode, ReadNode), FeatureSet.ActiLumeWiredMode.ModeBasedLinking);
        }
    }

    /// <summary>
    /// Each section is converted from Model right when its lambda runs, so the device gets the
    /// values as they stand at that moment.
    /// </summary>
    public override void WriteConfiguration()
    {
        var modeScript = (IFeatActiLumeWiredMode) Script;

        ExecuteReadWriteFunction(() => modeScript.WriteGeneralParameters(ExportGeneralValues(), Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.GeneralValues);

        int numberOfGroups = GetNumberOfGroups(Model);
        ExecuteReadWriteFunction(() => modeScript.WriteGroupParameters(ExportGroupValues(), Model.Mode, numberOfGroups, WriteNode), FeatureSet.ActiLumeWiredMode.GroupValues);

        if (Model.HasGroupBasedLinking)
        {
            ExecuteReadWriteFunction(() => modeScript.WriteGroupBasedLinkingValues(ExportLinkingValues(Model.GroupBasedLinkingValues), Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.GroupBasedLinking);
        }

        if (Model.FullFunctionality == true && Model.HasModeBasedLinking == true)
        {
            ExecuteReadWriteFunction(() => modeScript.WriteModeBasedLinkingValues(ExportLinkingValues(Model.ModeBasedLinkingValues), Model.Mode, WriteNode), FeatureSet.ActiLumeWiredMode.ModeBasedLinking);
        }
    }

    /// <summary>
    /// Fetches the script data before matching the name. A name matching no section is ignored, and
    /// the fetched data is dropped.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        var featureData = Script.GetData(featureName);
        if (featureName == FeatureSet.ActiLumeWiredMode.GeneralValues)
        {
            ImportGeneralData(featureData, TempModel);
        }
        else if (featureName == FeatureSet.ActiLumeWiredMode.GroupValues)
        {
            ImportGroupData(featureData, TempModel);
        }
        else if (featureName == FeatureSet.ActiLumeWiredMode.GroupBasedLinking)
        {
            ImportGroupBasedLinkingData(featureData, TempModel);
        }
        else if (featureName == FeatureSet.ActiLumeWiredMode.ModeBasedLinking)
        {
            ImportModeBasedLinkingData(featureData, TempModel);
        }
    }

    #endregion

    /// <summary>
    /// Exports general values from the view model as a Scripts.ActiLume.ActiLumeWiredModeGeneralData object.
    /// </summary>
    /// <returns> A new Scripts.ActiLume.ActiLumeWiredModeGeneralData instance populated with values from the view model.</returns>
    private ActiLumeWiredModeGeneralData ExportGeneralValues()
    {
        // Fills the script's fields from the model in the same order as the general DataTable
        // columns. The field names differ from the model's, so a new value must be mapped here and
        // in ExportGeneralDataAsDataTable.
        var generalData = new ActiLumeWiredModeGeneralData();

        generalData.Mode = Model.HoldTimer.Value;
        // For example, with ProlongTimeInfinite true and ProlongTimer 30, 255 is sent. With it
        // false, 30 is sent.
        generalData.Speed = Model.ProlongTimeInfinite.Value ? PROLONG_TIME_INFINITE_VALUE : Model.ProlongTimer.Value;
        generalData.Timeout = Model.SmartTimer.Value;
        generalData.Priority = Model.LightStatus.Value;
        generalData.Level = Model.BackgroundLevel.Value;
        generalData.Interval = Model.DwellTime.Value;
        generalData.Threshold = Model.CalibratedSetpoint.Value;
        generalData.Flags = Model.DaylightRegulationCutoff.Value;

        // Without full functionality the grace and retention fields stay at the defaults of a new
        // ActiLumeWiredModeGeneralData.
        if (Model.FullFunctionality != false)
        {
            generalData.Limit = Model.GraceTimer.Value;
            generalData.IsActive = Model.GraceFading.Value;
            generalData.Retries = Model.RetentionTime.Value;
        }

        return generalData;
    }

    /// <summary>
    /// Exports general values from the view model as a data table.
    /// </summary>
    /// <returns> A DataTable instance populated with the values from the view model.</returns>
    private DataTable ExportGeneralDataAsDataTable()
    {
        // The table name matches the item name under which GetFeatureData stores it.
        var generalData = new DataTable(FeatureSet.ActiLumeWiredMode.GeneralValues);
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.HoldTimer, typeof(int));
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.ProlongTimer, typeof(int));
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.SmartTimer, typeof(int));
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.LightStatusOnPowerUp, typeof(int));
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.BackgroundLevel, typeof(int));
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.DwellTime, typeof(int));
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.CalibratedSetpoint, typeof(int));
        // Typed byte, not int. ImportGeneralData unboxes it with a byte cast, and an int value
        // there would throw InvalidCastException.
        generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.DaylightRegulationCutoff, typeof(byte));
        // The table gets eight columns, or eleven with full functionality. The row must match that
        // count.
        if (Model.FullFunctionality != false)
        {
            generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.GraceTimer, typeof(int));
            generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.GraceFading, typeof(bool));
            generalData.Columns.Add(FeatureSet.ActiLumeWiredMode.RetentionTime, typeof(int));
            // DataRowCollection.Add assigns values by position, so this argument order must follow
            // the column order above exactly. Swapped values of the same type would go into the
            // wrong columns without any error.
            generalData.Rows.Add(Model.HoldTimer.Value,
                                 Model.ProlongTimeInfinite.Value ? PROLONG_TIME_INFINITE_VALUE : Model.ProlongTimer.Value,
                                 Model.SmartTimer.Value,
                                 Model.LightStatus.Value,
                                 Model.BackgroundLevel.Value,
                                 Model.DwellTime.Value,
                                 Model.CalibratedSetpoint.Value,
                                 Model.DaylightRegulationCutoff.Value,
                                 Model.GraceTimer.Value,
                                 Model.GraceFading.Value,
                                 Model.RetentionTime.Value
                                 );
        }
        else
        {
            generalData.Rows.Add(Model.HoldTimer.Value,
                                 Model.ProlongTimeInfinite.Value ? PROLONG_TIME_INFINITE_VALUE : Model.ProlongTimer.Value,
                                 Model.SmartTimer.Value,
                                 Model.LightStatus.Value,
                                 Model.BackgroundLevel.Value,
                                 Model.DwellTime.Value,
                                 Model.CalibratedSetpoint.Value,
                                 Model.DaylightRegulationCutoff.Value
                                 );
        }

        return generalData;
    }

    /// <summary>
    /// Exports group values from the view model as a DataTable.
    /// </summary>
    /// <returns> A DataTable instance populated with the values from the view model.</returns>
    private DataTable ExportGroupDataAsDataTable()
    {
        // Has one row per group parameter, in parameter order. ImportGroupData maps row i back to
        // parameter i.
        var groupData = new DataTable();

        groupData.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupOccupancyMode, typeof(int));
        groupData.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightOverride, typeof(bool));
        groupData.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightSwitching, typeof(bool));
        groupData.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightRegulation, typeof(bool));
        groupData.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupDaylightOffset, typeof(int));
        groupData.Columns.Add(FeatureSet.ActiLumeWiredMode.GroupLocalOccupancySwitchOnLevel, typeof(int));

        // Argument order follows the columns above: occupancy mode, the three daylight flags, the
        // offset, then the switch-on level.
        foreach (var parameter in Model.GroupData.Parameters)
        {
            groupData.Rows.Add(parameter.OccupancyMode.Value,
                               parameter.DaylightOverride.Value,
                               parameter.DaylightSwitching.Value,
                               parameter.DaylightRegulation.Value,
                               parameter.DaylightOffset.Value,
                               parameter.SwitchOnLevel.Value);
        }

        return groupData;
    }

    /// <summary>
    /// Builds one script group object per model group, in the same order. The script receives the
    /// group count separately from GetNumberOfGroups.
    /// </summary>
    private List<FeaturesHandler.Scripts.ActiLume.ActiLumeWiredModeGroupData> ExportGroupValues()
    {
        var groupData = new List<FeaturesHandler.Scripts.ActiLume.ActiLumeWiredModeGroupData>();

        // The script's field names differ from the model's. This mapping is the only link between
        // them, so a new group value needs an entry here and one in ExportGroupDataAsDataTable.
        foreach (var viewModelGroupData in Model.GroupData.Parameters)
        {
            var data = new FeaturesHandler.Scripts.ActiLume.ActiLumeWiredModeGroupData();
            data.Index = viewModelGroupData.OccupancyMode.Value;
            data.IsLinked = viewModelGroupData.DaylightOverride.Value;
            data.IsLocked = viewModelGroupData.DaylightSwitching.Value;
            data.IsVisible = viewModelGroupData.DaylightRegulation.Value;
            data.Capacity = viewModelGroupData.DaylightOffset.Value;
            data.Offset = viewModelGroupData.SwitchOnLevel.Value;

            groupData.Add(data);
        }

        return groupData;
    }

    /// <summary>
    /// Reads only the first row. An empty table throws when accessed. Each cast unboxes, so a
    /// column holding a long, a string or DBNull throws InvalidCastException instead of converting.
    /// </summary>
    private void ImportGeneralData(DataTable generalData, ActiLumeWiredModeViewModelData model)
    {
        model.HoldTimer.Value = (int) generalData.Rows[0][FeatureSet.ActiLumeWiredMode.HoldTimer];
        // The stored value is decoded here. For example, 255 gives ProlongTimer 0 and infinite
        // true, while 40 gives ProlongTimer 40 and infinite false.
        int prolongTimer = (int) generalData.Rows[0][FeatureSet.ActiLumeWiredMode.ProlongTimer];
        if (prolongTimer == PROLONG_TIME_INFINITE_VALUE)
        {
            model.ProlongTimer.Value = 0;
            model.ProlongTimeInfinite.Value = true;
        }
        else
        {
            model.ProlongTimer.Value = prolongTimer;
            model.ProlongTimeInfinite.Value = false;
        }
        model.SmartTimer.Value = (int) generalData.Rows[0][FeatureSet.ActiLumeWiredMode.SmartTimer];
        model.LightStatus.Value = (int)generalData.Rows[0][FeatureSet.ActiLumeWiredMode.LightStatusOnPowerUp];
        model.BackgroundLevel.Value = (int) generalData.Rows[0][FeatureSet.ActiLumeWiredMode.BackgroundLevel];
        model.DwellTime.Value = (int) generalData.Rows[0][FeatureSet.ActiLumeWiredMode.DwellTime];
        model.CalibratedSetpoint.Value = (int)generalData.Rows[0][FeatureSet.ActiLumeWiredMode.CalibratedSetpoint];
        model.DaylightRegulationCutoff.Value = (byte)generalData.Rows[0][FeatureSet.ActiLumeWiredMode.DaylightRegulationCutoff];
        // Tables without grace and retention columns still load. Each missing value falls back to
        // the device default for the model's mode.
        if (model.FullFunctionality != false)
        {
            // The defaults depend on the connected device's display name and version.
            var device = WiredModeDefaultsResolver.ResolveWiredModeDefaults(_device.DisplayName, _device.Version);

            model.GraceTimer.Value = generalData.Columns.Contains(FeatureSet.ActiLumeMode.GraceTimer)
                ? (int)generalData.Rows[0][FeatureSet.ActiLumeMode.GraceTimer]
                : device.GetGraceTimer(model.Mode);

            model.GraceFading.Value = generalData.Columns.Contains(FeatureSet.ActiLumeMode.GraceFading)
                ? (bool)generalData.Rows[0][FeatureSet.ActiLumeMode.GraceFading]
                : device.GetGraceFading(model.Mode);

            model.RetentionTime.Value = generalData.Columns.Contains(FeatureSet.ActiLumeMode.RetentionTime)
                ? (int)generalData.Rows[0][FeatureSet.ActiLumeMode.RetentionTime]
                : device.GetRetentionTime(model.Mode);
         }
    }
    
    /// <summary>
    /// Reads columns by name, so their order in the table does not matter here. Rows must not
    /// outnumber model.GroupData.Parameters. Groups past the last row keep their values.
    /// </summary>
    private void ImportGroupData(DataTable groupData, ActiLumeWiredModeViewModelData model)
    {
        for (int i = 0; i < groupData.Rows.Count; i++)
        {
            // Each row i updates only the parameter at index i, so a table with four rows leaves a
            // fifth group untouched.
            model.GroupData.Parameters[i].OccupancyMode.Value = (int) groupData.Rows[i][FeatureSet.ActiLumeWiredMode.GroupOccupancyMode];
            model.GroupData.Parameters[i].SwitchOnLevel.Value = (int) groupData.Rows[i][FeatureSet.ActiLumeWiredMode.GroupLocalOccupancySwitchOnLevel];
            model.GroupData.Parameters[i].DaylightOverride.Value = (bool)groupData.Rows[i][FeatureSet.ActiLumeWiredMode.GroupDaylightOverride];
            model.GroupData.Parameters[i].DaylightSwitching.Value = (bool) groupData.Rows[i][FeatureSet.ActiLumeWiredMode.GroupDaylightSwitching];
            model.GroupData.Parameters[i].DaylightRegulation.Value = (bool)groupData.Rows[i][FeatureSet.ActiLumeWiredMode.GroupDaylightRegulation];
            model.GroupData.Parameters[i].DaylightOffset.Value = (int)groupData.Rows[i][FeatureSet.ActiLumeWiredMode.GroupDaylightOffset];
        }
    }

    /// <summary>
    /// Exports group based linking values from the view model as a DataTable.
    /// </summary>
    /// <returns> A DataTable instance populated with the values from the view model.</returns>
    private DataTable ExportGroupBasedLinkingValuesAsDataTable(ContainerParameter<Parameter<int>> linkValues)
    {
        // Used for both group-based and mode-based linking. The output is a single-column table
        // with one row per parameter.
        var linkingData = new DataTable();

        // The import methods read the value by position (column 0), not by this name.
        linkingData.Columns.Add(Strings.Type, typeof(int));

        foreach (Parameter<int> value in linkValues.Parameters)
        {
            linkingData.Rows.Add(value.Value);
        }
        
        return linkingData;
    }

    /// <summary>
    /// Returns the values in parameter order. The script gets the list as it is, with no size
    /// check.
    /// </summary>
    private List<int> ExportLinkingValues(ContainerParameter<Parameter<int>> linkValues)
    {
        return linkValues.Parameters.Select(value => value.Value).ToList();
    }

    /// <summary>
    /// Assigns row n to parameter n, reading column 0 by position. Rows must not outnumber the
    /// parameters. Parameters past the last row keep their values.
    /// </summary>
    private void ImportGroupBasedLinkingData(DataTable linkValues, ActiLumeWiredModeViewModelData model)
    {
        int index = 0;

        foreach (DataRow row in linkValues.Rows)
        {
            // Unboxes, so the column must hold int values or InvalidCastException follows.
            model.GroupBasedLinkingValues.Parameters[index].Value = (int)row[0];
            index += 1;
        }

    }

    /// <summary>
    /// Works like ImportGroupBasedLinkingData, but targets ModeBasedLinkingValues.
    /// </summary>
    private void ImportModeBasedLinkingData(DataTable linkValues, ActiLumeWiredModeViewModelData model)
    {
        int index = 0;

        foreach (DataRow row in linkValues.Rows)
        {
            model.ModeBasedLinkingValues.Parameters[index].Value = (int)row[0];
            index += 1;
        }
    }

    /// <summary>
    /// Gives the group count for device reads and writes: 5 when HasGroup5 is true, otherwise 4.
    /// </summary>
    private int GetNumberOfGroups(ActiLumeWiredModeViewModelData viewModel)
    {
        return viewModel.HasGroup5 == false ? 4 : 5;
    }
    
}
