/*
 * Converts ActiLume mode settings between the view model, DataTables saved in a feature file, and
 * commands sent through the feature script. Saving builds a FeatureData with named sections.
 * Loading reads those sections back into a clone of the model and validates it. Reset, read and
 * write each make up to four script calls, each wrapped in ExecuteReadWriteFunction and tagged
 * with a section name. HandleFeatureDataReceived uses those same section names to route incoming
 * tables into TempModel. FullFunctionality adds extra general and group columns and the mode-based
 * linking section, while group-based linking is always present.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

/// <summary>
/// Serves both the file side (the IFileDataHandler save/load pair) and the device side (the
/// overrides of FeatureDataHandlerBase) for one feature.
/// </summary>
class ActiLumeModeDataHandler : FeatureDataHandlerBase, IFileDataHandler
{

    #region Constructor ==========================================================================================

    /// <summary>
    /// Hands the view model and the ActiLumeMode feature set to the base handler; the rest of the
    /// class reaches its state through base members.
    /// </summary>
    public ActiLumeModeDataHandler(ActiLumeModeViewModel viewModel) :
        base(viewModel, FeatureSet.ActiLumeMode) { }

    #endregion

    #region Properties -----------------------------------------------------------------------------------------------

    /// <summary>
    /// Typed access to the base model. The cast throws InvalidCastException if the base holds any
    /// other type, so every method here assumes ActiLumeModeViewModelData.
    /// </summary>
    private ActiLumeModeViewModelData Model
    {
        get
        {
            return (ActiLumeModeViewModelData)base.Model;
        }
    }

    /// <summary>
    /// Staging model that HandleFeatureDataReceived fills from device data, kept apart from Model,
    /// which the save and write paths read.
    /// </summary>
    private ActiLumeModeViewModelData TempModel
    {
        get
        {
            return (ActiLumeModeViewModelData)base.TempModel;
        }
    }

    #endregion

    #region IFileDataHandler members -------------------------------------------------------------------------------

    /// <summary>
    /// Saving is allowed exactly when the current model reports itself valid; GetFeatureData checks
    /// the same flag.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return this.Model.IsValid;
    }

    /// <summary>
    /// allowSaving is not consulted. When the model is invalid an error message is raised and the
    /// returned FeatureData carries only the feature identity, with no item sections.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // Used here for the FullFunctionality switch and the two linking containers.
        ActiLumeModeViewModel viewModel = (ActiLumeModeViewModel)base.Model;
        FeatureData featureData = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);

        if (this.Model.IsValid)
        {
            DataTable generalValues = GetGeneralValues();
            FeatureItemData generalFeatureItemData = new FeatureItemData()
            {
                ItemName = FeatureSet.ActiLumeMode.GeneralValues,
                FeatureData = generalValues
            };

            DataTable groupValues = GetGroupValues();
            FeatureItemData groupFeatureItemData = new FeatureItemData()
            {
                ItemName = FeatureSet.ActiLumeMode.GroupValues,
                FeatureData = groupValues
            };

            featureData.ItemData.Add(generalFeatureItemData.ItemName, generalFeatureItemData);
            featureData.ItemData.Add(groupFeatureItemData.ItemName, groupFeatureItemData);
            // Mode-based linking is saved only with full functionality, which is why
            // SetFeatureData treats that section as optional.
            if (viewModel.FullFunctionality)
            {
                DataTable modeLinkingData = GetModeLinkingValues(viewModel.ModeBasedLinkingValues);
                FeatureItemData modeLinkingInformation = new FeatureItemData()
                {
                    ItemName = FeatureSet.ActiLumeMode.ModeBasedLinking,
                    FeatureData = modeLinkingData
                };
                featureData.ItemData.Add(modeLinkingInformation.ItemName, modeLinkingInformation);
            }
            {
                // This block has no condition, so every valid save contains group-based linking;
                // SetFeatureData depends on that and refuses files without it.
                DataTable groupLinkingData = GetModeLinkingValues(viewModel.GroupBasedLinkingValues);
                FeatureItemData groupLinkingInformation = new FeatureItemData()
                {
                    ItemName = FeatureSet.ActiLumeMode.GroupBasedLinking,
                    FeatureData = groupLinkingData
                };
                featureData.ItemData.Add(groupLinkingInformation.ItemName, groupLinkingInformation);
            }
        }
        else
        {
            string message = string.Format(DataHandlerStrings.DataNotAvailable, FeatureSet.ActiLumeMode.Caption);
            InvokeErrorMessage(message, null);
        }

        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // GeneralValues, GroupValues and GroupBasedLinking are mandatory. ModeBasedLinking may be
        // absent because only full-functionality saves write it.
        if (!data.ItemData.ContainsKey(FeatureSet.ActiLumeMode.GeneralValues) ||
            !data.ItemData.ContainsKey(FeatureSet.ActiLumeMode.GroupValues) ||
            !data.ItemData.ContainsKey(FeatureSet.ActiLumeMode.GroupBasedLinking))
        {
            string message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
            base.InvokeErrorMessage(message, null);
            return null;
        }
        else
        {
            // Loads into a clone so the live model is untouched. The caller receives the clone and
            // decides whether to adopt it.
            ActiLumeModeViewModelData viewModel = (ActiLumeModeViewModelData)base.Model.Clone();
            {
                FeatureItemData itemData = data.ItemData[FeatureSet.ActiLumeMode.GeneralValues];

                // Only the first row is read. Field<int> throws if the column is missing or holds
                // DBNull, so these five columns must exist in every file.
                viewModel.LightStatus.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.LightStatusOnPowerUp);
                viewModel.SmartTimer.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.SmartTimer);
                viewModel.HoldTimer.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.HoldTimer);
                viewModel.ProlongTimer.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.ProlongTimer);
                viewModel.ProlongTimeBackgroundLevel.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.ProlongTimeBackgroundLevel);
                // Columns that only full-functionality saves contain are checked before reading. A
                // file saved without them still loads, and the clone keeps its current values for
                // those settings.
                if (viewModel.FullFunctionality)
                {
                    if (itemData.FeatureData.Columns.Contains(FeatureSet.ActiLumeMode.GraceTimer))
                        viewModel.GraceTimer.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.GraceTimer);
                    if (itemData.FeatureData.Columns.Contains(FeatureSet.ActiLumeMode.GraceFading))
                        viewModel.GraceFading.Value = itemData.FeatureData.Rows[0].Field<bool>(FeatureSet.ActiLumeMode.GraceFading);
                    if (itemData.FeatureData.Columns.Contains(FeatureSet.ActiLumeMode.RetentionTime))
                        viewModel.RetentionTime.Value = itemData.FeatureData.Rows[0].Field<int>(FeatureSet.ActiLumeMode.RetentionTime);
                }
            }
            // load group occupancy data
            FeatureItemData groupItemData = data.ItemData[FeatureSet.ActiLumeMode.GroupValues];
            // The loop runs over the model's groups, not the file's rows. For example, with 16
            // groups and an 8-row table, groups 0 to 7 are loaded and groups 8 to 15 keep their
            // cloned values; any surplus rows are ignored.
            for (int i = 0; i < viewModel.GroupData.Parameters.Count; i++)
            {
                if (i < groupItemData.FeatureData.Rows.Count)
                {
                    viewModel.GroupData.Parameters[i].OccupancyMode.Value = groupItemData.FeatureData.Rows[i].Field<int>(FeatureSet.ActiLumeMode.GroupOccupancyMode);
                    viewModel.GroupData.Parameters[i].DaylightRegulation.Value = groupItemData.FeatureData.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupDaylightRegulation);
                    viewModel.GroupData.Parameters[i].DaylightOffset.Value = groupItemData.FeatureData.Rows[i].Field<int>(FeatureSet.ActiLumeMode.GroupDaylightOffset);
                    viewModel.GroupData.Parameters[i].DaylightOverride.Value = groupItemData.FeatureData.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupDaylightOverride);
                    viewModel.GroupData.Parameters[i].DaylightSwitching.Value = groupItemData.FeatureData.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupDaylightSwitching);
                    if (viewModel.FullFunctionality)
                    {
                        if (groupItemData.FeatureData.Columns.Contains(FeatureSet.ActiLumeMode.GroupActivateDaylightRegulation))
                            viewModel.GroupData.Parameters[i].ActivateDaylightRegulation.Value = groupItemData.FeatureData.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupActivateDaylightRegulation);
                    }
                }
            }
            // load mode based linking data
            if (viewModel.FullFunctionality && data.ItemData.ContainsKey(FeatureSet.ActiLumeMode.ModeBasedLinking))
            {
                FeatureItemData modeItemData = data.ItemData[FeatureSet.ActiLumeMode.ModeBasedLinking];
                // Optional section, read only when present and the clone has full functionality.
                SetModeLinkingData(modeItemData.FeatureData, viewModel);
            }
            // load group based linking data
            FeatureItemData groupLinkingItemData = data.ItemData[FeatureSet.ActiLumeMode.GroupBasedLinking];
            // Mandatory section, already guaranteed by the key check above.
            SetGroupLinkingData(groupLinkingItemData.FeatureData, viewModel);

            // Validate runs once on the fully loaded clone. The clone is returned whatever the
            // outcome, so checking validity is left to the caller.
            viewModel.Validate();
            return viewModel;
        }
    }

    /// <summary>
    /// Sends the reset commands in the order general, group, mode linking, group linking, each on
    /// WriteNode under its section name. Mode linking is skipped without full functionality.
    /// </summary>
    public override void ResetConfiguration()
    {
        // Cast to the ActiLume script type to reach its mode-specific commands.
        ActiLumeModeFeature modeScript = (ActiLumeModeFeature)base.Script;
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.WriteModeCommand(this.Model.Mode, this.WriteNode);
        }, FeatureSet.ActiLumeMode.GeneralValues);
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.WriteChannelCommand(this.Model.Mode, this.WriteNode);
        }, FeatureSet.ActiLumeMode.GroupValues);
        if (this.Model.FullFunctionality)
        {
            base.ExecuteReadWriteFunction(() =>
            {
                modeScript.WriteModeLinkingCommand(this.Model.Mode, this.WriteNode);
            }, FeatureSet.ActiLumeMode.ModeBasedLinking);
        }
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.WriteGroupLinkingCommand(this.Model.Mode, this.WriteNode);
        }, FeatureSet.ActiLumeMode.GroupBasedLinking);
    }

    /// <summary>
    /// Same order and gating as ResetConfiguration, but with the settings-request calls on
    /// ReadNode. The section names passed here are the keys HandleFeatureDataReceived dispatches
    /// on.
    /// </summary>
    public override void ReadConfiguration()
    {
        ActiLumeModeFeature modeScript = (ActiLumeModeFeature)base.Script;
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.WriteModeSettings(this.Model.Mode, this.ReadNode);
        }, FeatureSet.ActiLumeMode.GeneralValues);
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.WriteChannelSettings(this.Model.Mode, this.ReadNode);
        }, FeatureSet.ActiLumeMode.GroupValues);
        if (this.Model.FullFunctionality)
        {
            base.ExecuteReadWriteFunction(() =>
            {
                modeScript.WriteModeLinkingCommands(this.Model.Mode, this.ReadNode);
            }, FeatureSet.ActiLumeMode.ModeBasedLinking);
        }
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.WriteGroupLinkingCommands(this.Model.Mode, this.ReadNode);
        }, FeatureSet.ActiLumeMode.GroupBasedLinking);
    }

    /// <summary>
    /// Pushes Model to the device: general values as one ChannelConfig, groups as ControlStatus
    /// records, and both linking sets as flat int lists.
    /// </summary>
    public override void WriteConfiguration()
    {
        ActiLumeModeFeature modeScript = (ActiLumeModeFeature)base.Script;
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.ApplyGeneralData(this.GetGeneralConfig(), this.Model.Mode, this.WriteNode);
        }, FeatureSet.ActiLumeMode.GeneralValues);
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.ApplyGroupData(this.GetCombinationValues(), this.Model.Mode, this.WriteNode);
        }, FeatureSet.ActiLumeMode.GroupValues);
        if (this.Model.FullFunctionality)
        {
            base.ExecuteReadWriteFunction(() =>
            {
                // Mode-based linking is sent through ApplyGroupData with a plain int list, while
                // group-based linking has its own ApplyGroupBasedLinking call.
                modeScript.ApplyGroupData(this.GetModeLinkingValueList(Model.ModeBasedLinkingValues), this.Model.Mode, this.WriteNode);
            }, FeatureSet.ActiLumeMode.ModeBasedLinking);
        }
        base.ExecuteReadWriteFunction(() =>
        {
            modeScript.ApplyGroupBasedLinking(this.GetModeLinkingValueList(Model.GroupBasedLinkingValues), this.Model.Mode, this.WriteNode);
        }, FeatureSet.ActiLumeMode.GroupBasedLinking);
    }

    /// <summary>
    /// Copies a script table into TempModel, choosing the target by section name; unknown names are
    /// ignored. Unlike SetFeatureData, every column is read unconditionally, so device tables must
    /// include the full-functionality columns.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable data = base.Script.GetData(featureName);
        if (featureName == FeatureSet.ActiLumeMode.GeneralValues)
        {
            // Field<T> throws on a missing column or DBNull, so a short table stops the copy
            // partway, with earlier fields already updated.
            this.TempModel.HoldTimer.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.HoldTimer);
            this.TempModel.SmartTimer.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.SmartTimer);
            this.TempModel.ProlongTimer.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.ProlongTimer);
            this.TempModel.ProlongTimeBackgroundLevel.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.ProlongTimeBackgroundLevel);
            this.TempModel.LightStatus.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.LightStatusOnPowerUp);
            this.TempModel.GraceTimer.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.GraceTimer);
            this.TempModel.GraceFading.Value = data.Rows[0].Field<bool>(FeatureSet.ActiLumeMode.GraceFading);
            this.TempModel.RetentionTime.Value = data.Rows[0].Field<int>(FeatureSet.ActiLumeMode.RetentionTime);
            return;
        }
        if (featureName == FeatureSet.ActiLumeMode.GroupValues)
        {
            // Reads data.Rows[i] for every group, so the table needs at least as many rows as
            // TempModel has groups, or the row lookup throws.
            for (int i = 0; i < this.TempModel.GroupData.Parameters.Count; i++)
            {
                this.TempModel.GroupData.Parameters[i].OccupancyMode.Value = data.Rows[i].Field<int>(FeatureSet.ActiLumeMode.GroupOccupancyMode);
                this.TempModel.GroupData.Parameters[i].DaylightOverride.Value = data.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupDaylightOverride);
                this.TempModel.GroupData.Parameters[i].DaylightSwitching.Value = data.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupDaylightSwitching);
                this.TempModel.GroupData.Parameters[i].ActivateDaylightRegulation.Value = data.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupActivateDaylightRegulation);
                this.TempModel.GroupData.Parameters[i].DaylightRegulation.Value = data.Rows[i].Field<bool>(FeatureSet.ActiLumeMode.GroupDaylightRegulation);
                this.TempModel.GroupData.Parameters[i].DaylightOffset.Value = data.Rows[i].Field<int>(FeatureSet.ActiLumeMode.GroupDaylightOffset);
            }
            return;
        }
        if (featureName == FeatureSet.ActiLumeMode.ModeBasedLinking)
        {
            this.SetModeLinkingData(data, this.TempModel);
            return;
        }
        if (featureName == FeatureSet.ActiLumeMode.GroupBasedLinking)
        {
            this.SetGroupLinkingData(data, this.TempModel);
            return;
        }
    }

    #endregion

    #region mode methods --------------------------================================================================

    /// <summary>
    /// Packs the general settings into ChannelConfig by fixed slot: HoldTimer into ChannelLevel,
    /// SmartTimer into ChannelDelay, ProlongTimer into ChannelFade, GraceTimer into ChannelHold,
    /// GraceFading into ChannelEnabled, ProlongTimeBackgroundLevel into ChannelPriority,
    /// LightStatus into ChannelGroup, and RetentionTime into ChannelMode. All eight slots are
    /// filled whatever FullFunctionality says.
    /// </summary>
    private ChannelConfig GetGeneralConfig()
    {
        ChannelConfig comb = new ChannelConfig();
        comb.ChannelLevel = this.Model.HoldTimer.Value;
        comb.ChannelDelay = this.Model.SmartTimer.Value;
        comb.ChannelFade = this.Model.ProlongTimer.Value;
        comb.ChannelHold = this.Model.GraceTimer.Value;
        comb.ChannelEnabled = this.Model.GraceFading.Value;
        comb.ChannelPriority = this.Model.ProlongTimeBackgroundLevel.Value;
        comb.ChannelGroup = this.Model.LightStatus.Value;
        comb.ChannelMode = this.Model.RetentionTime.Value;
        return comb;
    }

    /// <summary>
    /// Builds the single-row table saved under GeneralValues. Rows.Add fills cells by position, so
    /// each value array must list values in the order the columns were added.
    /// </summary>
    private DataTable GetGeneralValues()
    {
        DataTable generalValues = new DataTable(FeatureSet.ActiLumeMode.GeneralValues);
        generalValues.Columns.Add(FeatureSet.ActiLumeMode.HoldTimer, typeof(int));
        generalValues.Columns.Add(FeatureSet.ActiLumeMode.SmartTimer, typeof(int));
        generalValues.Columns.Add(FeatureSet.ActiLumeMode.ProlongTimer, typeof(int));
        generalValues.Columns.Add(FeatureSet.ActiLumeMode.ProlongTimeBackgroundLevel, typeof(int));
        generalValues.Columns.Add(FeatureSet.ActiLumeMode.LightStatusOnPowerUp, typeof(int));
        if (this.Model.FullFunctionality)
        {
            generalValues.Columns.Add(FeatureSet.ActiLumeMode.GraceTimer, typeof(int));
            generalValues.Columns.Add(FeatureSet.ActiLumeMode.GraceFading, typeof(bool));
            generalValues.Columns.Add(FeatureSet.ActiLumeMode.RetentionTime, typeof(int));
        }

        // Repeats the column condition so the row length matches the column set: eight values with
        // full functionality, five without.
        if (this.Model.FullFunctionality)
        {
            generalValues.Rows.Add(new object[]
            {
                    this.Model.HoldTimer.Value,
                    this.Model.SmartTimer.Value,
                    this.Model.ProlongTimer.Value,
                    this.Model.ProlongTimeBackgroundLevel.Value,
                    this.Model.LightStatus.Value,
                    this.Model.GraceTimer.Value,
                    this.Model.GraceFading.Value,
                    this.Model.RetentionTime.Value
            });
        }
        else
        {
            generalValues.Rows.Add(new object[]
            {
                    this.Model.HoldTimer.Value,
                    this.Model.SmartTimer.Value,
                    this.Model.ProlongTimer.Value,
                    this.Model.ProlongTimeBackgroundLevel.Value,
                    this.Model.LightStatus.Value
            });
        }

        return generalValues;
    }

    /// <summary>
    /// One row per group, in model order. SetFeatureData maps row i back to group i, so the row
    /// position is the group index.
    /// </summary>
    private DataTable GetGroupValues()
    {
        DataTable groupValues = new DataTable();
        groupValues.Columns.Add(FeatureSet.ActiLumeMode.GroupOccupancyMode, typeof(int));
        groupValues.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightOverride, typeof(bool));
        groupValues.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightSwitching, typeof(bool));
        groupValues.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightRegulation, typeof(bool));
        groupValues.Columns.Add(FeatureSet.ActiLumeMode.GroupDaylightOffset, typeof(int));
        // This column is added under the same condition as the six-value rows below, so row length
        // and column count stay equal.
        if (this.Model.FullFunctionality)
        {
            groupValues.Columns.Add(FeatureSet.ActiLumeMode.GroupActivateDaylightRegulation, typeof(bool));
        }
        foreach (ActiLumeModeGroupData model in this.Model.GroupData.Parameters)
        {
            if (this.Model.FullFunctionality)
            {
                groupValues.Rows.Add(new object[]
                {
                    model.OccupancyMode.Value,
                    model.DaylightOverride.Value,
                    model.DaylightSwitching.Value,
                    model.DaylightRegulation.Value,
                    model.DaylightOffset.Value,
                    model.ActivateDaylightRegulation.Value
                });
            }
            else
            {
                groupValues.Rows.Add(new object[]
                {
                    model.OccupancyMode.Value,
                    model.DaylightOverride.Value,
                    model.DaylightSwitching.Value,
                    model.DaylightRegulation.Value,
                    model.DaylightOffset.Value
                });
            }
        }

        return groupValues;
    }

    /// <summary>
    /// Maps each group onto a ControlStatus: OccupancyMode to Value, DaylightOverride to IsOn,
    /// DaylightSwitching to IsReady, DaylightRegulation to IsBusy, DaylightOffset to Count, and
    /// ActivateDaylightRegulation to IsError. ActivateDaylightRegulation is included even without
    /// full functionality, unlike in the file table.
    /// </summary>
    private List<ControlStatus> GetCombinationValues()
    {
        List<ControlStatus> combinationValues = new List<ControlStatus>();

        foreach (ActiLumeModeGroupData model in this.Model.GroupData.Parameters)
        {
            ControlStatus combination = new ControlStatus
            {
                Value = model.OccupancyMode.Value,
                IsOn = model.DaylightOverride.Value,
                IsReady = model.DaylightSwitching.Value,
                IsBusy = model.DaylightRegulation.Value,
                Count = model.DaylightOffset.Value,
                IsError = model.ActivateDaylightRegulation.Value
            };
            combinationValues.Add(combination);
        }

        return combinationValues;
    }

    #endregion

    #region mode based linking -------------------

    /// <summary>
    /// Flattens a linking container into a one-column table named Values, one row per parameter in
    /// container order. It serves both the mode-based and group-based sections.
    /// </summary>
    private DataTable GetModeLinkingValues(ContainerParameter<Parameter<int>> linkValues)
    {
        DataTable linkTable = new DataTable();
        linkTable.Columns.Add("Values", typeof(int));

        foreach (Parameter<int> param in linkValues.Parameters)
        {
            linkTable.Rows.Add(new object[]
            {
                param.Value
            });
        }

        return linkTable;
    }

    /// <summary>
    /// The same values as a list for the write path, in the container's parameter order.
    /// </summary>
    private List<int> GetModeLinkingValueList(ContainerParameter<Parameter<int>> linkValues)
    {
        return linkValues.Parameters.Select(value => value.Value).ToList();
    }

    /// <summary>
    /// Copies column 0 of each row into the parameter at the same index, ignoring the column name.
    /// The unboxing cast needs an int cell. The table is expected to have no more rows than there
    /// are parameters; fewer rows leave the trailing parameters unchanged.
    /// </summary>
    private void SetModeLinkingData(DataTable linkValues, ActiLumeModeViewModelData model)
    {
        int index = 0;
        foreach (DataRow row in linkValues.Rows)
        {
            model.ModeBasedLinkingValues.Parameters[index].Value = (int)row[0];
            index++;
        }
    }

    #endregion

    #region group based linking -------------------

    /// <summary>
    /// Same routine as SetModeLinkingData, but targeting GroupBasedLinkingValues. Both rely on the
    /// single Values column that GetModeLinkingValues writes.
    /// </summary>
    private void SetGroupLinkingData(DataTable linkValues, ActiLumeModeViewModelData model)
    {
        int index = 0;
        foreach (DataRow row in linkValues.Rows)
        {
            model.GroupBasedLinkingValues.Parameters[index].Value = (int)row[0];
            index++;
        }
    }

    #endregion
}
