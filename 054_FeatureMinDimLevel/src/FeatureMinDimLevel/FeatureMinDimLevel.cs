/*
 * Connects a minimum-dim-level feature to a plugin framework and moves its enabled flag and level
 * value between the view model, DataTables and the device. The plugin class maps script ids to the
 * two script types, builds and validates the view model, and creates the data handler. The handler
 * builds and reads DataTables for file save and load through GetFeatureData and SetFeatureData. It
 * also runs device reads and writes through the script. Replies from device reads come back
 * through HandleFeatureDataReceived into TempData, while file loads work on a clone of Model, so
 * neither path writes into Model directly.
 */
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel;
using NetworkLayout;
using System;
using System.Data;
using Utility;

namespace FeatureMinDimLevel
{
    public class FeatureMinDimLevel : IFeaturePlugin
    {
        #region Properties

        public string FeatureId
        {
            get { return FeatureSet.MinDimLevel.FeatureId; }
        }

        #endregion
        #region Methods

        #region Interface Methods

        /// <summary>
        /// Each known script id gets a new script bound to commManager; an unknown id gives null.
        /// </summary>
        public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            if (scriptId == MinDimLevelScriptStrings.ScriptId)
            {
                return new MinDimLevelScript(commManager);
            }
            else if (scriptId == MinDimLevelRealTimeValueDataScriptStrings.ScriptId)
            {
                return new MinDimLevelValueScript(commManager);
            }

            return null;
        }

        /// <summary>
        /// The featureId and readableName arguments are ignored: the id and short name always come
        /// from FeatureSet.MinDimLevel.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new MinDimLevelViewModel(FeatureSet.MinDimLevel.FeatureId, FeatureSet.MinDimLevel.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // All checks are delegated to the validator, and readNode is not used.
            MinDimLevelValidator.ValidateViewModel(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as-cast yields null when the view model is of another type.
            return new MinDimLevelDataHandler(viewModel as MinDimLevelViewModel);
        }

        #endregion

        #endregion
    }
}

class MinDimLevelDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constructors

    public MinDimLevelDataHandler(MinDimLevelViewModel model)
        : base(model, FeatureSet.MinDimLevel)
    {
    }

    #endregion
    #region Properties

    /// <summary>
    /// The hard cast throws InvalidCastException if Model is not a MinDimLevelViewModelData.
    /// </summary>
    private MinDimLevelViewModelData Data
    {
        get { return (MinDimLevelViewModelData)Model; }
    }

    private MinDimLevelViewModelData TempData
    {
        get { return (MinDimLevelViewModelData)TempModel; }
    }

    #endregion
    #region Methods

    #region Interface Methods

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// An invalid model raises an error message and returns a FeatureData with no items, as does
    /// allowSaving set to false. Otherwise the result holds two one-row tables, keyed by the
    /// Enabled and Value item names.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData retValue = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!Model.IsValid)
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(errorMessage);
            return retValue;
        }

        if (allowSaving)
        {
            DataTable table = GetEnabledData();

            FeatureItemData itemData = new FeatureItemData()
            {
                ItemName = FeatureSet.MinDimLevel.Enabled,
                FeatureData = table,
            };

            retValue.ItemData.Add(itemData.ItemName, itemData);

            table = GetMinDimLevelData();

            FeatureItemData itemData2 = new FeatureItemData()
            {
                ItemName = FeatureSet.MinDimLevel.Value,
                FeatureData = table,
            };

            retValue.ItemData.Add(itemData2.ItemName, itemData2);
        }

        return retValue;
    }

    /// <summary>
    /// Both items must be present even if only one flag is set; otherwise the error is raised and
    /// null is returned.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if ((!data.ItemData.ContainsKey(FeatureSet.MinDimLevel.Enabled)) ||
            (!data.ItemData.ContainsKey(FeatureSet.MinDimLevel.Value)))
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(errorMessage);
            return null;
        }

        // Loading into a clone leaves Model unchanged, and any item not selected by the flags
        // keeps its cloned value.
        MinDimLevelViewModelData temp = (MinDimLevelViewModelData)Model.Clone();

        if (allowLoadingEnabled)
        {
            DataTable table = data.ItemData[FeatureSet.MinDimLevel.Enabled].FeatureData;

            SetEnabledData(table, temp);
        }

        if (allowLoadingConfiguration)
        {
            DataTable table = data.ItemData[FeatureSet.MinDimLevel.Value].FeatureData;

            SetValueData(table, temp);
        }

        // Validation runs after both items are merged, so the returned model's validity reflects
        // the combined state.
        temp.Validate();

        return temp;
    }

    public override void ReadEnabled()
    {
        ExecuteReadWriteFunction(() =>
        {
            ((MinDimLevelScript)Script).ResetNodeState(ReadNode);
        }, FeatureSet.MinDimLevel.Enabled);
    }

    public override void ReadConfiguration()
    {
        // The device's physical minimum is requested only when the model has no device parameter
        // yet. Its reply arrives under PhysicalMinDimLevel and sets the lower bound of the value.
        if (!Data.HadDeviceParameter)
        {
            ExecuteReadWriteFunction(delegate
            {
                ((MinDimLevelScript)Script).ValidateNodeState(ReadNode);
            }, FeatureSet.MinDimLevel.PhysicalMinDimLevel);
        }

        ExecuteReadWriteFunction(() =>
        {
            ((MinDimLevelScript)Script).RefreshNodeState(ReadNode);
        }, FeatureSet.MinDimLevel.Value);
    }

    public override void WriteEnabled()
    {
        ExecuteReadWriteFunction(delegate
        {
            ((MinDimLevelScript)Script).SetEnabledForNode(Model.FeatureEnabled, WriteNode);
        }, FeatureSet.MinDimLevel.Enabled);
    }

    public override void WriteConfiguration()
    {
        // Reads Data.MinDimLevelValue.Value, so the value's .Value member is passed as it stands.
        ExecuteReadWriteFunction(delegate
        {
            ((MinDimLevelScript)Script).SetMinDimLevelForNode(Data.MinDimLevelValue.Value, WriteNode);
        }, FeatureSet.MinDimLevel.Value);
    }

    /// <summary>
    /// Value and PhysicalMinDimLevel both go to SetValueData, which applies whichever columns the
    /// table carries; any other feature name is ignored.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable table = Script.GetData(featureName);

        if (featureName == FeatureSet.MinDimLevel.Enabled)
        {
            SetEnabledData(table, TempData);
        }
        else if ((featureName == FeatureSet.MinDimLevel.Value) ||
            (featureName == FeatureSet.MinDimLevel.PhysicalMinDimLevel))
        {
            SetValueData(table, TempData);
        }
    }

    private DataTable GetEnabledData()
    {
        DataTable retValue = new DataTable(FeatureSet.MinDimLevel.Enabled);

        retValue.Columns.Add(FeatureSet.MinDimLevel.Enabled, typeof(bool));

        retValue.Rows.Add(Model.FeatureEnabled);

        return retValue;
    }

    private DataTable GetMinDimLevelData()
    {
        DataTable retValue = new DataTable(FeatureSet.MinDimLevel.Value);

        retValue.Columns.Add(FeatureSet.MinDimLevel.Value, typeof(int));

        retValue.Rows.Add(Data.MinDimLevelValue.Value);

        return retValue;
    }

    private void SetEnabledData(DataTable table, MinDimLevelViewModelData model)
    {
        // A table without the column, or with zero or several rows, is ignored, and the model
        // keeps its previous flag.
        if ((table.Columns.Contains(FeatureSet.MinDimLevel.Enabled)) &&
            (table.Rows.Count == 1))
        {
            model.FeatureEnabled = (bool)(table.Rows[0][FeatureSet.MinDimLevel.Enabled]);
        }
    }

    private void SetValueData(DataTable table, MinDimLevelViewModelData model)
    {
        if ((table.Columns.Contains(FeatureSet.MinDimLevel.Value)) &&
            (table.Rows.Count == 1))
        {
            MinDimLevelViewModelData tModel = model;

            Parameter<int> parameter = tModel.MinDimLevelValue;
            // The unboxing cast needs the cell to hold an int exactly; a long or DBNull throws
            // InvalidCastException.
            int parameterValue = (int)(table.Rows[0][FeatureSet.MinDimLevel.Value]);

            parameter.Value = parameterValue;
        }

        // One table may carry both columns; the value is assigned before the minimum is updated.
        if (table.Columns.Contains(FeatureSet.MinDimLevel.PhysicalMinDimLevel))
        {
            if (table.Rows.Count == 1)
            {
                int minValue = (int)(table.Rows[0][FeatureSet.MinDimLevel.PhysicalMinDimLevel]);

                // A physical minimum of 0 is taken as no information. For example, a row with 5
                // sets Min to 5, while a row with 0 keeps the Min already in place.
                if (minValue != 0)
                {
                    model.MinDimLevelValue.Min = minValue;
                }
            }
        }
    }

    #endregion

    #endregion
}
