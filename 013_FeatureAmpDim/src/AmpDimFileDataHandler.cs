/*
 * Moves AmpDim settings between the view model, saved feature data and the device script.
 * GetFeatureData packs the enabled flag and four voltage and level values into named single-row
 * DataTables. SetFeatureData reads such tables into a clone of the model, validates the clone and
 * returns it, leaving Model untouched. The read and write overrides pass values to the script
 * through ExecuteReadWriteFunction under the same Enabled and Values names that
 * HandleFeatureDataReceived branches on, and that handler writes into TempModel rather than Model.
 */
using FeatureAmpDim;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using Utility;

class AmpDimFileDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Private Properties

    /// <summary>
    /// Typed views of the base Model and TempModel; the casts throw InvalidCastException if either
    /// holds another type.
    /// </summary>
    private AmpDimViewModelData AmpDimViewModelData => (AmpDimViewModelData)Model;
    private AmpDimViewModelData AmpDimViewModelTempData => (AmpDimViewModelData)TempModel;

    #endregion Private Properties

    #region Constructor

    public AmpDimFileDataHandler(AmpDimViewModel model) : base(model, FeatureSet.AmpDim)
    {
    }

    #endregion Constructor

    #region IFileDataHandler Implementation

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // Built before the validity check, so the invalid path still returns the id, extension and
        // version, adding no items here.
        FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!AmpDimViewModelData.IsValid)
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(errorMessage, null);
            return featureData;
        }

        // With allowSaving false, no tables are added and only the identifying fields are
        // returned.
        if (allowSaving)
        {
            if (Model.HasEnabled)
            {
                // The item key, table name and column all use the Enabled name, which
                // SetFeatureData and HandleFeatureDataReceived look up.
                DataTable tableEnabled = new DataTable(FeatureSet.AmpDim.Enabled);
                tableEnabled.Columns.Add(FeatureSet.AmpDim.Enabled, typeof(bool));

                FeatureItemData enabledData = new FeatureItemData()
                {
                    ItemName = FeatureSet.AmpDim.Enabled,
                    FeatureData = tableEnabled
                };
                tableEnabled.Rows.Add(new object[] { Model.FeatureEnabled });
                featureData.ItemData.Add(enabledData.ItemName, enabledData);
            }

            DataTable tableValues = new DataTable(FeatureSet.AmpDim.Values);
            tableValues.Columns.Add(FeatureSet.AmpDim.StartVoltage, typeof(int));
            tableValues.Columns.Add(FeatureSet.AmpDim.StopVoltage, typeof(int));
            tableValues.Columns.Add(FeatureSet.AmpDim.StartLevel, typeof(int));
            tableValues.Columns.Add(FeatureSet.AmpDim.StopLevel, typeof(int));
            FeatureItemData valuesData = new FeatureItemData()
            {
                ItemName = FeatureSet.AmpDim.Values,
                FeatureData = tableValues
            };

            // Row values follow the column order: start voltage, stop voltage, start level, stop
            // level.
            tableValues.Rows.Add(new object[] {AmpDimViewModelData.Values.StartVoltage.Value,
                                               AmpDimViewModelData.Values.StopVoltage.Value,
                                               AmpDimViewModelData.Values.StartLevel.Value,
                                               AmpDimViewModelData.Values.StopLevel.Value});
            featureData.ItemData.Add(valuesData.ItemName, valuesData);
        }

        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // The Values item is required even when allowLoadingConfiguration is false; without it the
        // error is reported and callers get null.
        if (!data.ItemData.ContainsKey(FeatureSet.AmpDim.Values))
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(errorMessage, null);
            return null;
        }

        // Loading into a clone keeps a partial or rejected load from altering the live model.
        AmpDimViewModelData modelClone = (AmpDimViewModelData)Model.Clone();

        if (allowLoadingEnabled)
        {
            if (Model.HasEnabled)
            {
                if (data.ItemData.ContainsKey(FeatureSet.AmpDim.Enabled))
                {
                    FeatureItemData enabledData = data.ItemData[FeatureSet.AmpDim.Enabled];

                    // Only exactly one row is used; zero or several rows leave the clone's flag as
                    // cloned, with no error.
                    if (enabledData.FeatureData.Rows.Count == 1)
                    {
                        modelClone.FeatureEnabled = (bool)enabledData.FeatureData.Rows[0][FeatureSet.AmpDim.Enabled];
                    }
                }
            }
        }

        if (allowLoadingConfiguration)
        {
            FeatureItemData valuesData = data.ItemData[FeatureSet.AmpDim.Values];
            if (valuesData.FeatureData.Rows.Count == 1)
            {
                // These casts unbox, so a DBNull or a differently typed value such as a long
                // throws InvalidCastException.
                int stopVoltage = (int)valuesData.FeatureData.Rows[0][FeatureSet.AmpDim.StopVoltage];
                int stopLevel = (int)valuesData.FeatureData.Rows[0][FeatureSet.AmpDim.StopLevel];
                int startVoltage = (int)valuesData.FeatureData.Rows[0][FeatureSet.AmpDim.StartVoltage];
                int startLevel = (int)valuesData.FeatureData.Rows[0][FeatureSet.AmpDim.StartLevel];


                modelClone.Values.StartVoltage.Value = startVoltage;
                modelClone.Values.StopVoltage.Value = stopVoltage;
                modelClone.Values.StartLevel.Value = startLevel;
                modelClone.Values.StopLevel.Value = stopLevel;
            }
        }

        // Validation runs even when nothing was loaded, so the returned clone's validity reflects
        // its current values rather than rejecting bad input here.
        modelClone.Validate();
        return modelClone;
    }

    #endregion IFileDataHandler Implementation

    #region FeatureDataHandlerBase Overrides

    public override void ReadEnabled()
    {
        if (Model.HasEnabled)
        {
            AmpDimFeature ampdimScript = (AmpDimFeature)Script;
            // Only called when the model has an enabled flag; otherwise nothing is read.
            ExecuteReadWriteFunction(() => { ampdimScript.ReadEnabled(ReadNode); }, FeatureSet.AmpDim.Enabled);
        }
    }

    public override void ReadConfiguration()
    {
        AmpDimFeature ampdimScript = (AmpDimFeature)Script;
        ExecuteReadWriteFunction(() => { ampdimScript.ReadValues(ReadNode); }, FeatureSet.AmpDim.Values);
    }

    public override void WriteEnabled()
    {
        if (Model.HasEnabled)
        {
            AmpDimFeature ampdimScript = (AmpDimFeature)Script;
            // Copying the flag into a local makes the lambda use the value read here, even if
            // Model.FeatureEnabled changes before the lambda runs.
            bool enabled = Model.FeatureEnabled;
            ExecuteReadWriteFunction(() => { ampdimScript.WriteEnabled(enabled, WriteNode); }, FeatureSet.AmpDim.Enabled);
        }
    }

    public override void WriteConfiguration()
    {
        AmpDimFeature ampdimScript = (AmpDimFeature)Script;
        // Values are copied into locals for the same reason, so the lambda does not read the model
        // again when it executes.
        int startVoltage = AmpDimViewModelData.Values.StartVoltage.Value;
        int stopvoltage = AmpDimViewModelData.Values.StopVoltage.Value;
        int startLevel = AmpDimViewModelData.Values.StartLevel.Value;
        int stopLevel = AmpDimViewModelData.Values.StopLevel.Value;
        ExecuteReadWriteFunction(() => { ampdimScript.WriteValues(startVoltage, stopvoltage, startLevel, stopLevel, WriteNode); }, FeatureSet.AmpDim.Values);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Rows[0] assumes at least one row; an empty table throws. Names other than Enabled and
        // Values fetch the table but change nothing.
        DataTable table = Script.GetData(featureName);

        if (featureName == FeatureSet.AmpDim.Enabled)
        {
            // Results go to the temporary model, so data read from the device does not touch Model
            // directly.
            AmpDimViewModelTempData.FeatureEnabled = (bool)table.Rows[0][FeatureSet.AmpDim.Enabled];
        }
        else if (featureName == FeatureSet.AmpDim.Values)
        {
            int stopLevel = (int)table.Rows[0][FeatureSet.AmpDim.StopLevel];
            int stopVoltage = (int)table.Rows[0][FeatureSet.AmpDim.StopVoltage];

            int startLevel = (int)table.Rows[0][FeatureSet.AmpDim.StartLevel];
            int startVoltage = (int)table.Rows[0][FeatureSet.AmpDim.StartVoltage];

            AmpDimViewModelTempData.Values.StopLevel.Value = stopLevel;
            AmpDimViewModelTempData.Values.StopVoltage.Value = stopVoltage;
            AmpDimViewModelTempData.Values.StartLevel.Value = startLevel;
            AmpDimViewModelTempData.Values.StartVoltage.Value = startVoltage;
        }
    }

    #endregion FeatureDataHandlerBase Overrides
}
