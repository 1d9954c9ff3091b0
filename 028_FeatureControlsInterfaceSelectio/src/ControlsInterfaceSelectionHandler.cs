/*
 * Converts the controls-interface selection between its view model, saved feature data tables and
 * a device script. GetFeatureData writes the chosen interface into a one-column table, plus the
 * enabled override interfaces when the model supports overrides. SetFeatureData reads those tables
 * back into a clone of the model, resolves the interface index and validates the result.
 * ReadConfiguration, WriteConfiguration and UsedMemoryBanks pick a script call by trying
 * ControlsInterfaceSelectionLogic, InterfaceSelectionFeature and InterfaceSelectionFeature2 in
 * that order, or by trying ControlsInterfaceSelectionLogic first in UsedMemoryBanks.
 * _interfacesLookup is the shared map between Interfaces values and the strings kept in model
 * parameters.
 */
using FeatureControlsInterfaceSelection;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Utility;

internal class ControlsInterfaceSelectionHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Maps each Interfaces value to the string stored in model parameters, and several of these
    /// strings are FeatureSet feature ids. The reverse lookups below use Single, so each string
    /// must appear at most once here.
    /// </summary>
    private readonly Dictionary<Interfaces, string> _interfacesLookup = new Dictionary<Interfaces, string>();

    public ControlsInterfaceSelectionHandler(ControlsInterfaceSelectionViewModel model)
        : base(model, FeatureSet.ControlsInterfaceSelection)
    {
        // Entries are added only here, so an Interfaces value left out makes the indexer in
        // HandleFeatureDataReceived throw KeyNotFoundException.
        _interfacesLookup.Add(Interfaces.None, "None");
        _interfacesLookup.Add(Interfaces.DALI, "DALI");
        _interfacesLookup.Add(Interfaces.NullToTenVolt, "NullToTenVolt");
        _interfacesLookup.Add(Interfaces.ALI, "ALI");
        _interfacesLookup.Add(Interfaces.SDI, "SDI");
        _interfacesLookup.Add(Interfaces.OneToTenVolt, FeatureSet.MinDimLevelOneToTenVolt.FeatureId);
        _interfacesLookup.Add(Interfaces.Touch_and_Dim, FeatureSet.TouchAndDim.FeatureId);
        _interfacesLookup.Add(Interfaces.LineSwitch, FeatureSet.LineSwitch.FeatureId);
        _interfacesLookup.Add(Interfaces.CodedMains, FeatureSet.CodedMains.FeatureId);
        _interfacesLookup.Add(Interfaces.AmpDim, FeatureSet.AmpDim.FeatureId);
        _interfacesLookup.Add(Interfaces.NFC, "NFC");
        _interfacesLookup.Add(Interfaces.LumiStep, FeatureSet.LumiStep.FeatureId);
        _interfacesLookup.Add(Interfaces.DynaDim, FeatureSet.Dynadim.FeatureId);
        _interfacesLookup.Add(Interfaces.AutoDetect, "AutoDetect");
        _interfacesLookup.Add(Interfaces.Undefined, "Unspecified");
    }

    /// <summary>
    /// The handler reads the selected interface from Model and reads availability and override
    /// settings from TempModel when writing to the device.
    /// </summary>
    private ControlsInterfaceSelectionViewModelData Model => (ControlsInterfaceSelectionViewModelData)base.Model;

    private ControlsInterfaceSelectionViewModelData TempModel => (ControlsInterfaceSelectionViewModelData)base.TempModel;

    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The header with id, extension and version is always built, so an invalid model still
        // returns a FeatureData object, just with no items.
        var data = new FeatureData(FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);

        if (base.Model.IsValid == false)
        {
            InvokeErrorMessage(FeatureGenericStrings.DataHandler_Unspecified);
            return data;
        }

        var item = new FeatureItemData();
        // The item is keyed by its ItemName, and SetFeatureData uses the same key to find it
        // again.
        item.ItemName = FeatureSet.ControlsInterfaceSelection.SelectedInterface;
        item.FeatureData = CreateDataTable();
        data.ItemData.Add(item.ItemName, item);

        // The override table is added only for models with override support, and CreateModel
        // requires that table on load for exactly those models.
        if (Model.HasOverrideFunctionality)
        {
            item = new FeatureItemData()
            {
                ItemName = FeatureSet.ControlsInterfaceSelection.OverrideInterfaces, 
                FeatureData = CreateOverrideInterfacesDataTable()
            };
            data.ItemData.Add(item.ItemName, item);
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Without the selected-interface item the load fails as a whole and returns null rather
        // than a partly filled model.
        if (data.ItemData.ContainsKey(FeatureSet.ControlsInterfaceSelection.SelectedInterface) == false)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId));
            return null;
        }
        // Changes go to a clone, so base.Model stays untouched if any later step returns null.
        var tempModel = (ControlsInterfaceSelectionViewModelData)base.Model.Clone();

        //Read primary interface.
        var itemData = data.ItemData[FeatureSet.ControlsInterfaceSelection.SelectedInterface];
        // Only the first row is read, and an empty table makes Rows[0] throw.
        string selectedInterfaceLongName = (string)itemData.FeatureData.Rows[0][FeatureSet.ControlsInterfaceSelection.SelectedInterface];
        // GetIndex returns -1 when no available interface matches, and that value is passed on
        // unchanged.
        int selectedInterfaceIndex = GetIndex(tempModel, selectedInterfaceLongName);
        tempModel.SetSelectedInterface(selectedInterfaceIndex, null);

        // Read Override interfaces.
        tempModel = CreateModel(tempModel, data);
        if (tempModel == null)
        {
            return null;
        }

        // Validation runs only after both the primary interface and the overrides have been
        // applied.
        tempModel.Validate();
        return tempModel;
    }

    public override void ReadConfiguration()
    {
        // The script types are tried in a fixed order, and each branch returns, so only the first
        // successful cast issues a request.
        var scriptV3 = this.Script as ControlsInterfaceSelectionLogic;
        if (scriptV3 != null)
        {
            // Only this script variant receives the available interfaces, converted from
            // TempModel's parameter names to enum values.
            List<Interfaces> availableInterfaces = GetAvailableInterfaces(TempModel);
            ExecuteReadWriteFunction(() => scriptV3.RequestAvailableInterfaces(availableInterfaces, this.ReadNode), FeatureSet.ControlsInterfaceSelection.SelectedInterface);
            return;
        }

        var scriptV2 = this.Script as InterfaceSelectionFeature;
        if (scriptV2 != null)
        {
            ExecuteReadWriteFunction(() => scriptV2.RequestInterfaceRefresh(this.ReadNode), FeatureSet.ControlsInterfaceSelection.SelectedInterface);
            return;
        }

        var scriptV1 = this.Script as InterfaceSelectionFeature2;
        if (scriptV1 != null)
        {
            ExecuteReadWriteFunction(() => scriptV1.RequestCapabilities(this.ReadNode), FeatureSet.ControlsInterfaceSelection.SelectedInterface);
        }
    }


    public override void WriteConfiguration()
    {
        // AutoDetect is replaced by a concrete interface only when exactly one real interface is
        // available. For example, with available {AutoDetect, None, DALI}, removing AutoDetect and
        // None leaves {DALI}, so DALI is written. With {AutoDetect, DALI, SDI}, AutoDetect stays
        // selected.
        var selectedInterface = GetInterfacesEnum(Model);

        if (selectedInterface == Interfaces.AutoDetect)
        {
            Interfaces availableInterface;

            bool isFixedInterface = GetAvailableInterface(out availableInterface, TempModel);
            if (isFixedInterface)
            {
                selectedInterface = availableInterface;
            }
        }

        List<Interfaces> availableInterfaces = GetAvailableInterfaces(TempModel);

        // write out all the parameters here now.
        var scriptV3 = this.Script as ControlsInterfaceSelectionLogic;
        if (scriptV3 != null)
        {
            // Only this script variant gets override interfaces, and GetOverrideInterfaces returns
            // just the enabled ones.
            List<Interfaces> overrideInterfaces = GetOverrideInterfaces(TempModel);

            ExecuteReadWriteFunction(() => scriptV3.ApplySelectedInterface(selectedInterface, availableInterfaces, overrideInterfaces, this.WriteNode), FeatureSet.ControlsInterfaceSelection.SelectedInterface);
            return;
        }

        var scriptV2 = this.Script as InterfaceSelectionFeature;
        if (scriptV2 != null)
        {
            ExecuteReadWriteFunction(() => scriptV2.SelectInterface(selectedInterface, availableInterfaces, this.WriteNode), FeatureSet.ControlsInterfaceSelection.SelectedInterface);
            return;
        }

        var scriptV1 = this.Script as InterfaceSelectionFeature2;
        if (scriptV1 != null)
        {
            ExecuteReadWriteFunction(() => scriptV1.QueueInterfaceSelection(selectedInterface, availableInterfaces, this.WriteNode), FeatureSet.ControlsInterfaceSelection.SelectedInterface);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.ControlsInterfaceSelection.SelectedInterface)
        {
            // Each returned row holds an Interfaces value in its first column, which is mapped to
            // its lookup string before it is handed to TempModel.
            var data = Script.GetData(FeatureSet.ControlsInterfaceSelection.SelectedInterface);
            List<string> interfaces = new List<string>();
            foreach (DataRow row in data.Rows)
            {
                interfaces.Add(_interfacesLookup[(Interfaces)row[0]]);
            }

            // When TempModel rejects the received list, the action is marked as failed with a
            // localized message.
            if (TempModel.SetSelectedInterfaces(interfaces) == false)
            {
                SetActionResultStatus(false, Strings.LocalizedTextSeven);
            }
        }
    }

    protected override List<ushort> UsedMemoryBanks()
    {
        // This is a direct cast, so a Script of another type throws InvalidCastException before
        // either branch runs.
        var script = (InterfaceSelectionFeatureBase)Script;

        var scriptV3 = script as ControlsInterfaceSelectionLogic;
        // This variant builds its address list from Model's available interfaces, while the others
        // report their own fixed banks.
        if (scriptV3 != null)
            return scriptV3.BuildAddressList(GetAvailableInterfaces(Model));

        return script.UsedMemoryBanks();
    }

    #region Private and Protected methods


    private bool GetAvailableInterface(out Interfaces availableInterface, ControlsInterfaceSelectionViewModelData model)
    {
        // Get a suggestion of which interface it should default to.
        List<string> availableInterfaces = new List<string>(model.AvailableInterfaces.Parameters.Select(interfaceString => interfaceString.Value));

        // List.Remove drops only the first occurrence of each placeholder entry.
        availableInterfaces.Remove(_interfacesLookup[Interfaces.AutoDetect]);
        availableInterfaces.Remove(_interfacesLookup[Interfaces.None]);

        availableInterface = Interfaces.Undefined;

        if (availableInterfaces.Any())
        {
            // The first remaining entry becomes the suggestion even when several remain. Single
            // throws if that string has no entry in the lookup.
            availableInterface = _interfacesLookup.Where(x => x.Value == availableInterfaces[0]).Select(x => x.Key).Single();
        }

        // The method returns true only for exactly one real interface; with none, the out value
        // stays Undefined and the result is false.
        return availableInterfaces.Count == 1;
    }

    /// <summary>
    /// Create a data table containing the selected interface.
    /// </summary>
    /// <returns>The data table about the selected interface.</returns>
    private DataTable CreateDataTable()
    {
        var dataTable = new DataTable();

        dataTable.Columns.Add(FeatureSet.ControlsInterfaceSelection.SelectedInterface, typeof(string));

        // The text is read from base.Model cast to ControlsInterfaceSelectionViewModel, and the
        // table gets one row with one column.
        dataTable.Rows.Add(((ControlsInterfaceSelectionViewModel)base.Model).SelectedInterfaceText);

        return dataTable;
    }

    /// <summary>
    /// Getting the selected interface as an enum value.
    /// </summary>
    /// <param name="model">The model from which extract the interface.</param>
    /// <returns>The selected interface, or Undefined if it is unknown.</returns>
    private Interfaces GetInterfacesEnum(ControlsInterfaceSelectionViewModelData model)
    {
        // The selected index points into AvailableInterfaces, and that parameter's Value is
        // matched against the lookup strings. The query is deferred, so it is evaluated twice,
        // once by Any and once by Single.
        var selected = from x in _interfacesLookup
                       where x.Value == model.AvailableInterfaces.Parameters[model.SelectedInterface.Value].Value
                       select x.Key;
        if (selected.Any())
        {
            return selected.Single();
        }
        else
        {
            return Interfaces.Undefined;
        }
    }

    /// <summary>
    /// Getting the available interfaces as a list instead of a parameter list.
    /// </summary>
    /// <param name="model">The model where the available interfaces are stored.</param>
    /// <returns>A list of available interfaces.</returns>
    private List<Interfaces> GetAvailableInterfaces(ControlsInterfaceSelectionViewModelData model)
    {
        List<Interfaces> interfaces = new List<Interfaces>();
        foreach (var parameter in model.AvailableInterfaces.Parameters)
        {
            // Matches on parameter Name, and Single throws when a name has no lookup entry or more
            // than one.
            var selected = _interfacesLookup.Single(x => x.Value == parameter.Name);
            interfaces.Add(selected.Key);
        }
        return interfaces;
    }


    /// <summary>
    /// Getting the override interfaces as a list instead of a parameter list.
    /// </summary>
    /// <param name="model">The model where the available interfaces are stored.</param>
    /// <returns>A list of override interfaces.</returns>
    private List<Interfaces> GetOverrideInterfaces(ControlsInterfaceSelectionViewModelData model)
    {
        List<Interfaces> overrideInterfaces = new List<Interfaces>();
        foreach (var parameter in model.OverrideInterfaces.Parameters)
        {
            // OverrideInterfacesEnabled runs parallel to OverrideInterfaces by position, and
            // FindIndex with Equals locates that position.
            if (model.OverrideInterfacesEnabled.Parameters[model.OverrideInterfaces.Parameters.FindIndex(p => p.Equals(parameter))].Value == false)
            {
                continue;
            }

            var selected = _interfacesLookup.Single(x => x.Value == parameter.Name);
            overrideInterfaces.Add(selected.Key);
        }
        return overrideInterfaces;
    }

    /// <summary>
    /// Getting the index of the selected interface.
    /// </summary>
    /// <param name="tempModel">The temporary model to use.</param>
    /// <param name="selectedInterfaceLongName">The long name of the interface to set.</param>
    /// <returns>The index of the interface.</returns>
    private int GetIndex(ControlsInterfaceSelectionViewModelData tempModel, string selectedInterfaceLongName)
    {
        // -1 means no match, which triggers the fallback below and may also be the value returned.
        int interfaceIndex = -1;
        foreach (var availableInterfacesParameter in tempModel.AvailableInterfaces.Parameters)
        {
            // The loop does not break, so the last matching parameter wins. FindIndex then returns
            // the first parameter with the same Value, so duplicates resolve to the earliest one.
            string targetInterfaceLongName = Utility.FeatureSet.GetLongNameByFeatureId(availableInterfacesParameter.Value);
            if (targetInterfaceLongName != null &&
                targetInterfaceLongName.Equals(selectedInterfaceLongName))
            {
                interfaceIndex = tempModel.AvailableInterfaces.Parameters.FindIndex(x => x.Value.Equals(availableInterfacesParameter.Value));
            }
        }

        // If no long name matches, compare the interface ids directly, ignoring case.
        if (interfaceIndex == -1)
        {
            // The fallback compares the stored text with the ids without regard to case, so a
            // stored "dali" matches the id "DALI".
            interfaceIndex = tempModel.AvailableInterfaces.Parameters.FindIndex(x => x.Value.ToLower(CultureInfo.InvariantCulture) == selectedInterfaceLongName.ToLower(CultureInfo.InvariantCulture));
        }
        return interfaceIndex;
    }

    /// <summary>
    /// Creates a model base on the loaded data.
    /// </summary>
    /// <param name="model">The model to base the feature setting on.</param>
    /// <param name="data">The loaded data.</param>
    /// <returns>The passed model, with a loaded configuration.</returns>
    private ControlsInterfaceSelectionViewModelData CreateModel(ControlsInterfaceSelectionViewModelData model, FeatureData data)
    {
        // A model without override support has no override item to read and is returned unchanged.
        if (model.HasOverrideFunctionality == false)
        {
            return model;
        }

        if (data.ItemData.ContainsKey(FeatureSet.ControlsInterfaceSelection.OverrideInterfaces) == false)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId));
            return null;
        }
        List<string> overrideInterfaces = new List<string>();

        var overrideInterfacesData = data.ItemData[FeatureSet.ControlsInterfaceSelection.OverrideInterfaces];

        foreach (DataRow row in overrideInterfacesData.FeatureData.Rows)
        {
            string overrideInterface;

            {
                // Has to be one of the available interfaces.
                if (model.AvailableInterfaces.Parameters.All(p => p.Value != row.Field<string>(FeatureSet.ControlsInterfaceSelection.OverrideInterfaces)))
                {
                    InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId));
                    return null;
                }

                overrideInterface = row.Field<string>(FeatureSet.ControlsInterfaceSelection.OverrideInterfaces);
            }

            overrideInterfaces.Add(overrideInterface);
        }

        // If the loaded list or either parameter list is empty, all override flags are cleared.
        // Otherwise all flags are cleared first and then set again for each loaded name.
        if (overrideInterfaces.Any() &&
            model.OverrideInterfacesEnabled.Parameters.Any() &&
            model.OverrideInterfaces.Parameters.Any())
        {
            foreach (var parameter in model.OverrideInterfacesEnabled.Parameters)
            {
                parameter.Value = false;
            }

            foreach (var overrideInterface in overrideInterfaces)
            {
                // The index is looked up by Name in OverrideInterfaces, so a loaded name missing
                // there gives -1, and the indexer throws.
                model.OverrideInterfacesEnabled.Parameters[model.OverrideInterfaces.Parameters.FindIndex(x => x.Name.Equals(overrideInterface))].Value = true;
            }
        }
        else
        {
            foreach (var parameter in model.OverrideInterfacesEnabled.Parameters)
            {
                parameter.Value = false;
            }
        }

        return model;
    }

    /// <summary>
    /// Create a datatable of override interfaces (only those that have overrideEnabled == true)
    /// </summary>
    private DataTable CreateOverrideInterfacesDataTable()
    {
        var dataTable = new DataTable();
        dataTable.Columns.Add(FeatureSet.ControlsInterfaceSelection.OverrideInterfaces, typeof(string));

        // The Name of each enabled override is written out, and CreateModel matches by that same
        // Name when reading it back.
        foreach (var overrideInterface in Model.OverrideInterfaces.Parameters)
        {
            if (this.Model.OverrideInterfacesEnabled.Parameters[Model.OverrideInterfaces.Parameters.FindIndex(p => p.Equals(overrideInterface))].Value == false)
            {
                continue;
            }
            dataTable.Rows.Add(overrideInterface.Name);
        }

        return dataTable;
    }

    #endregion
}
