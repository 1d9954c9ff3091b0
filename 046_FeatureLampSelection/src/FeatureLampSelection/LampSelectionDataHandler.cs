/*
 * Converts a lamp-selection view model to and from file data made of two tables with id, type and
 * version columns: one lists the selectable lamps and one holds the selected lamp. Reading and
 * writing the configuration go through the script's retrieve and select calls, tagged with an item
 * name. Results come back through HandleFeatureDataReceived, which fills TempModel rather than
 * Model. When the available-lamps list arrives while State is Idle, the lamp selected in Model is
 * found again in the new list and written back with SelectLamp. SelectedLampIndex indexes into
 * SelectableLamps, so the list must be in place before the selection is resolved.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

namespace FeatureLampSelection
{
    internal class LampSelectionDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        public LampSelectionDataHandler(LampSelectionViewModel model, IFeatures feature) : base(model, feature) { }

        /// <summary>
        /// Typed views of the base class's Model and TempModel; each cast throws
        /// InvalidCastException if the base holds another data type.
        /// </summary>
        private LampSelectionViewModelData LampModel => (LampSelectionViewModelData)Model;
        private LampSelectionViewModelData LampTempModel => (LampSelectionViewModelData)TempModel;

        /// <summary>
        /// Same validity check that GetFeatureData applies before building any tables.
        /// </summary>
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        /// <summary>
        /// On invalid data an error is raised and a FeatureData with id and version but no items is
        /// returned, not null; allowSaving is not consulted.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            if (!Model.IsValid)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
                return new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            }

            DataTable availableLampsDataTable = new DataTable();
            // Column types must match the casts in SetFeatureData: an int column read back as
            // another numeric type would make the (int) casts throw on load.
            availableLampsDataTable.Columns.Add(Utility.FeatureSet.LampSelection.LampId, typeof(int));
            availableLampsDataTable.Columns.Add(Utility.FeatureSet.LampSelection.LampType, typeof(string));
            availableLampsDataTable.Columns.Add(Utility.FeatureSet.LampSelection.LampVersion, typeof(int));
            // One row per selectable lamp in list order, so a row's position equals its list
            // index.
            foreach (LampSelection availableLamp in LampModel.SelectableLamps.Parameters)
            {
                availableLampsDataTable.Rows.Add(availableLamp.Id.Value, availableLamp.Type, availableLamp.Version.Value);
            }

            FeatureItemData availableLampsFileData = new FeatureItemData()
            {
                ItemName = FeatureSet.LampSelection.AvailableLamps,
                FeatureData = availableLampsDataTable,
            };

            DataTable selectedLampDataTable = new DataTable();
            selectedLampDataTable.Columns.Add(Utility.FeatureSet.LampSelection.LampId, typeof(int));
            selectedLampDataTable.Columns.Add(Utility.FeatureSet.LampSelection.LampType, typeof(string));
            selectedLampDataTable.Columns.Add(Utility.FeatureSet.LampSelection.LampVersion, typeof(int));

            // SelectedLampIndex must be a valid index into SelectableLamps; the -1 that FindIndex
            // gives when nothing matches would throw ArgumentOutOfRangeException here.
            LampSelection selectedLamp = LampModel.SelectableLamps.Parameters[LampModel.SelectedLampIndex.Value];
            selectedLampDataTable.Rows.Add(selectedLamp.Id.Value, selectedLamp.Type, selectedLamp.Version.Value);

            FeatureItemData selectedLampFileData = new FeatureItemData()
            {
                ItemName = FeatureSet.LampSelection.SelectedLamp,
                FeatureData = selectedLampDataTable,
            };

            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            featureData.ItemData.Add(selectedLampFileData.ItemName, selectedLampFileData);
            featureData.ItemData.Add(availableLampsFileData.ItemName, availableLampsFileData);
            return featureData;
        }

        /// <summary>
        /// Returns null after raising an error when either item is missing or has no rows; the two
        /// allowLoading flags are not consulted.
        /// </summary>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            if (!data.ItemData.ContainsKey(FeatureSet.LampSelection.AvailableLamps)
                || !data.ItemData.ContainsKey(FeatureSet.LampSelection.SelectedLamp))
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId));
                return null;
            }

            // Works on a clone, so Model itself is never changed by a load, and a rejected load
            // just discards the clone.
            var model = (LampSelectionViewModelData)Model.Clone();
            var availableLampsItem = data.ItemData[FeatureSet.LampSelection.AvailableLamps];
            if (availableLampsItem.FeatureData.Rows.Count == 0)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId));
                return null;
            }
            DataTable availableLampdDataTable = availableLampsItem.FeatureData;

            var selectedLampItem = data.ItemData[FeatureSet.LampSelection.SelectedLamp];
            if (selectedLampItem.FeatureData.Rows.Count == 0)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, FeatureId));
                return null;
            }

            // The file's rows replace the whole list, keeping file order.
            model.SelectableLamps.Parameters.Clear();
            foreach (DataRow item in availableLampdDataTable.Rows)
            {
                LampSelection lamp = new LampSelection();
                lamp.Id.Value = (int)item[FeatureSet.LampSelection.LampId];
                lamp.Type = (string)item[FeatureSet.LampSelection.LampType];
                lamp.Version.Value = (int)item[FeatureSet.LampSelection.LampVersion];

                model.SelectableLamps.Parameters.Add(lamp);
            }
            // At least one row is guaranteed above, e.g. 3 rows give a Max of 2.
            int maxlampIndex = availableLampdDataTable.Rows.Count - 1;
            selectedLampItem = data.ItemData[FeatureSet.LampSelection.SelectedLamp];
            // Only the first row of the selected-lamp table is read; any further rows are ignored.
            int selectedLampId = (int)selectedLampItem.FeatureData.Rows[0][FeatureSet.LampSelection.LampId];
            string selectedLampType = (string)selectedLampItem.FeatureData.Rows[0][FeatureSet.LampSelection.LampType];
            int selectedLampVersion = (int)selectedLampItem.FeatureData.Rows[0][FeatureSet.LampSelection.LampVersion];

            // Id, version and type must all match; the type text includes any out-of-sync suffix
            // that was saved with it. No match leaves the index at -1.
            model.SelectedLampIndex.Value = model.SelectableLamps.Parameters.FindIndex(lamp => lamp.Id.Value == selectedLampId 
                                                                                            && lamp.Version.Value == selectedLampVersion 
                                                                                            && lamp.Type == selectedLampType);
            model.SelectedLampIndex.Max = maxlampIndex;
            
            return model;
        }

        /// <summary>
        /// The list is requested first because resolving the selected lamp looks up its index in
        /// the list held by TempModel.
        /// </summary>
        public override void ReadConfiguration()
        {
            LampSelectionScriptBase lampScript = (LampSelectionScriptBase)Script;
            ExecuteReadWriteFunction(() => lampScript.RetrieveAvailableLamps(ReadNode), FeatureSet.LampSelection.AvailableLamps);
            ExecuteReadWriteFunction(() => lampScript.RetrieveSelectedLamp(ReadNode), FeatureSet.LampSelection.SelectedLamp);
        }

        /// <summary>
        /// Only the list is requested here; the selected lamp is written from
        /// HandleFeatureDataReceived once that list arrives while State is Idle.
        /// </summary>
        public override void WriteConfiguration()
        {
            LampSelectionScriptBase lampScript = (LampSelectionScriptBase)Script;
            ExecuteReadWriteFunction(() => lampScript.RetrieveAvailableLamps(ReadNode), FeatureSet.LampSelection.AvailableLamps);
        }

        public override void HandleFeatureDataReceived(string featureName)
        {
            // Data is fetched for every name, including names that the switch then ignores.
            DataTable data = Script.GetData(featureName);

            switch (featureName)
            {
                case var _ when featureName == FeatureSet.LampSelection.AvailableLamps:
                    SetLampSelection(data);
                    // Outside Idle the new list is only stored; no reselection or write happens.
                    if (State == Constants.ScriptStatus.Idle)
                    {
                        if (SetLampSuccessful())
                        {
                            WriteSelectedLamp();
                        }
                        else
                        {
                            // Reached when no lamp in the new list has the id of the lamp selected
                            // in Model.
                            SetActionResultStatus(false, Strings.ErrorText);
                        }
                    }
                    break;
                case var _ when featureName == FeatureSet.LampSelection.SelectedLamp:
                    SetCurrentLampSelection(data);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the TempModel list so each plain type appears once. Example, sorted rows (1,
        /// "A", v2) and (3, "A", v1): id 1 is added first; for id 3 the versions differ, and v2 is
        /// higher, so id 1 is kept with the out-of-sync suffix appended. Rows of the same type and
        /// version after the first are dropped. A suffixed entry no longer equals its plain type,
        /// so a later row of that plain type is added as a new entry.
        /// </summary>
        private void SetLampSelection(DataTable data)
        {

            DataView filteredView = data.DefaultView;
            // Sorting by id decides which row of a type is seen first; setting Sort also changes
            // the source table's default view.
            filteredView.Sort = Utility.FeatureSet.LampSelection.LampId;

            DataTable sortedDataTable = filteredView.ToTable();
            var tempModel = LampTempModel;
            // The list is replaced wholesale; TempModel's SelectedLampIndex is not touched here
            // and may point at a different lamp until resolved again.
            tempModel.SelectableLamps.Parameters.Clear();

            foreach (DataRow param in sortedDataTable.Rows)
            {
                LampSelection lamp = new LampSelection();
                lamp.Id.Value = (int)param[FeatureSet.LampSelection.LampId];
                lamp.Type = (string)param[FeatureSet.LampSelection.LampType];
                lamp.Version.Value = (int)param[FeatureSet.LampSelection.LampVersion];

                if (tempModel.SelectableLamps.Parameters.All(x => x.Type != lamp.Type))
                {
                    // First time reporting
                    tempModel.SelectableLamps.Parameters.Add(lamp);
                }
                else if (tempModel.SelectableLamps.Parameters.Single(x => x.Type == lamp.Type).Version.Value != lamp.Version.Value)
                {
                    // Version changed
                    LampSelection existingLamp = tempModel.SelectableLamps.Parameters.Single(x => x.Type == lamp.Type);
                    // Removing and re-adding moves the kept entry to the end, so the list is no
                    // longer strictly in id order.
                    tempModel.SelectableLamps.Parameters.Remove(existingLamp);

                    // The higher version wins: existing v1 against new v3 keeps the new lamp with
                    // its own id.
                    if (existingLamp.Version.Value > lamp.Version.Value)
                    {
                        existingLamp.Type += string.Format(FeatureSet.Global.OutOfSync, Strings.PromptText);
                        tempModel.SelectableLamps.Parameters.Add(existingLamp);
                    }
                    else
                    {
                        lamp.Type += string.Format(FeatureSet.Global.OutOfSync, Strings.PromptText);
                        tempModel.SelectableLamps.Parameters.Add(lamp);
                    }

                }

            }
        }

        /// <summary>
        /// Matches id and version but not type, so an out-of-sync suffix does not prevent a match;
        /// an empty table throws on Rows[0], and no match gives -1.
        /// </summary>
        private void SetCurrentLampSelection(DataTable data)
        {
            int lampNumber = (int)data.Rows[0][FeatureSet.LampSelection.LampId];
            int version = (int)data.Rows[0][FeatureSet.LampSelection.LampVersion];

            var tempModel = LampTempModel;
            tempModel.SelectedLampIndex.Value = tempModel.SelectableLamps.Parameters.FindIndex(l => l.Id.Value == lampNumber && l.Version.Value == version);
        }

        /// <summary>
        /// Starts from the lamp selected in Model, so Model.SelectedLampIndex must be valid.
        /// Example: Model holds id 4 v1 and the new list has id 4 v2, so the version becomes 2 and
        /// the index is that of id 4 v2 in TempModel.
        /// </summary>
        private bool SetLampSuccessful()
        {           
            var tempModel = LampTempModel;

            LampSelection currentSelectedLamp = LampModel.SelectableLamps.Parameters[LampModel.SelectedLampIndex.Value];

            // Without an exact match, find the element based on lamp id
            if (!tempModel.SelectableLamps.Parameters.Any(l => l.Id.Value == currentSelectedLamp.Id.Value && l.Version.Value == currentSelectedLamp.Version.Value))
            {
                // Takes the first entry with that id, whatever its version.
                var lamp = tempModel.SelectableLamps.Parameters.FirstOrDefault(l => l.Id.Value == currentSelectedLamp.Id.Value);
                if (lamp != null)
                {
                    // Take over the version reported for the current lamp
                    currentSelectedLamp.Version.Value = lamp.Version.Value;
                    
                }
                else
                {
                    // Current lamp is no longer available.
                    return false;
                }
            }

            // Update the current lamp selection based on the latest modified collection.
            tempModel.SelectedLampIndex.Value = tempModel.SelectableLamps.Parameters.FindIndex(l => l.Id.Value == currentSelectedLamp.Id.Value && l.Version.Value == currentSelectedLamp.Version.Value);

            // Returns false only when the id is gone from the new list.
            return true;
        }

        private void WriteSelectedLamp()
        {
            // Sends the id and version selected in TempModel; the request is tagged with the
            // SelectedLamp name, which HandleFeatureDataReceived routes to
            // SetCurrentLampSelection.
            LampSelection selectedLamp = LampTempModel.SelectableLamps.Parameters[LampTempModel.SelectedLampIndex.Value];
            LampSelectionScriptBase lampScript = (LampSelectionScriptBase)Script;
            ExecuteReadWriteFunction(() => lampScript.SelectLamp(selectedLamp.Id.Value, selectedLamp.Version.Value, WriteNode), FeatureSet.LampSelection.SelectedLamp);
        }
    }
}
