using System;
using System.Linq;

using D = System.Data;

using FeaturesHandler.DataHandler;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;

using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;

using Utility;
using Languages;
using String = System.String;



/// <summary>
/// Provides the possibility to execute read and write commands for a CroMem with a EnergyMeter-feature
/// </summary>
internal class EnergyMeterFeature : EnergyMeterDataHandlerBase
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="viewModel">Viewmodel of the feature</param>
    /// <param name="scriptVersion">Version of the script</param>
    public EnergyMeterFeature(EnergyMeterViewModel viewModel, int scriptVersion)
        : base(viewModel, FeatureSet.EnergyMeter, scriptVersion)
    {
    }

    #region Properties

    /// <summary>
    /// Type safed data property
    /// </summary>
    private EnergyMeterViewModelData Data
    {
        // Throws InvalidCastException if Model is not EnergyMeterViewModelData; the constructor
        // passes an EnergyMeterViewModel for this.
        get { return ((EnergyMeterViewModelData)Model); }
    }

    /// <summary>
    /// Type safed data property
    /// </summary>
    private EnergyMeterViewModelData TempData
    {
        // Device replies are written into TempModel, not Model, so received values are kept apart
        // from the edited configuration.
        get { return ((EnergyMeterViewModelData)TempModel); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Is the feature valid
    /// </summary>
    /// <returns>Returns true if feature is valid else false</returns>
    public bool HasValidModel()
    {
        // Reports the current Model state; it does not run Validate.
        return Model.IsValid;
    }

    #region View

    /// <summary>
    /// Convert feature-data to a viewmodel
    /// </summary>
    /// <param name="data">Feature-data</param>
    /// <param name="allowLoadingEnabled"></param>
    /// <param name="allowLoadingConfiguration"></param>
    /// <returns>Feature as a viewmodel</returns>
    public FeatureViewModel LoadModel(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // check feature name and version
        if (!((data.ItemData.ContainsKey(FeatureSet.EnergyMeter.ResetEnabled))))
        {
            // invalid feature-data
            string message = string.Format(DataHandlerStrings.LoadFeatureErrorFormat, FeatureId);
            string exception = null;
            InvokeErrorMessage(message, exception);
            // Callers must handle null as the failed-load result after the error message has been
            // raised.
            return null;
        }

        // create copy
        EnergyMeterViewModelData result = (EnergyMeterViewModelData)Model.Clone();

        FeatureItemData tempItem;

        // load feature data received from the device layer
        if (allowLoadingConfiguration)
        {
            // reset enabled
            tempItem = data.ItemData[FeatureSet.EnergyMeter.ResetEnabled];
            // Reads only row 0; the cast requires the item table to hold a Boolean in the
            // ResetEnabled column, the same shape BuildFeatureData writes.
            result.ResetEnabled.Value = (bool)tempItem.FeatureData.Rows[0][FeatureSet.EnergyMeter.ResetEnabled];
            
        }

        // validate created viewmodel
        result.Validate();

        // return result
        return result;
    }

    #endregion

    #region Feature

    /// <summary>
    /// Convert viewmodeldata into featuredata
    /// </summary>
    /// <param name="allowSaving">True if the configuration is allowed to be written</param>
    /// <returns>Featuredata based on the viewmodeldata</returns>
    public FeatureData BuildFeatureData(bool allowSaving)
    {
        // check if view data is valid
        if (!(Data.IsValid))
        {
            // invalid feature-data
            string message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
            string exception = null;
            InvokeErrorMessage(message, exception);

            // On invalid data an empty FeatureData with the same id, extension and version is
            // returned instead of null, so callers still get an object.
            return new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        }

        // create feature data
        FeatureData result = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        FeatureItemData tempItem = null;
        D.DataTable table;

        // set all values

        // write reset enabled item
        if ((allowSaving))
        {
            // One table with one Boolean column and one row, named after the item; LoadModel reads
            // back exactly this layout.
            table = new D.DataTable(FeatureSet.EnergyMeter.ResetEnabled);
            table.Columns.Add(FeatureSet.EnergyMeter.ResetEnabled, typeof(Boolean));
            table.Rows.Add(Data.ResetEnabled.Value);

            tempItem = new FeatureItemData() { ItemName = FeatureSet.EnergyMeter.ResetEnabled, FeatureData = table };
            // Add throws if the item name is already present; each call builds a fresh result, so
            // only one entry is added.
            result.ItemData.Add(tempItem.ItemName, tempItem);
        }

        return result;
    }
    #endregion

    #region Script specific methods

    /// <summary>
    /// Read the feature configuration from the device
    /// </summary>
    public override void ReadConfiguration()
    {
        // Scripts deriving from EnergyMeterFeatureBase use the combined values request; the older
        // per-item reads below are skipped for them by the return.
        EnergyMeterFeatureBase energyMeterScript = Script as EnergyMeterFeatureBase;

        if (energyMeterScript != null)
        {
            EnergyMeterValuesFeature energyScriptV5 = energyMeterScript as EnergyMeterValuesFeature;

            if (energyScriptV5 != null)
            {
                ExecuteReadWriteFunction(() => energyScriptV5.RequestValues(this.ReadNode), FeatureSet.EnergyMeter.Values);
            }

            // Return even when the script is not an EnergyMeterValuesFeature, so an
            // EnergyMeterFeatureBase script never falls through to the EnergyConsumedFeatureBase
            // cast.
            return;
        }

        // Reached only when Script is not an EnergyMeterFeatureBase; the direct cast throws
        // InvalidCastException if Script is neither type, so a script must derive from one of the
        // two bases.
        EnergyConsumedFeatureBase script = (EnergyConsumedFeatureBase)Script;

        ExecuteReadWriteFunction(() => script.QueueEnergyConsumedRead(this.ReadNode), FeatureSet.EnergyMeter.EnergyConsumed);
        ExecuteReadWriteFunction(() => script.QueueEnergyConsumedTotalRead(this.ReadNode), FeatureSet.EnergyMeter.EnergyConsumedTotal);

        // not all devices have to support this script version
        ActualPowerConsumptionFeature energyScriptV2 = script as ActualPowerConsumptionFeature;
        // Optional power read; a script without this type skips it silently.
        if (energyScriptV2 != null)
        {
            ExecuteReadWriteFunction(() => energyScriptV2.QueueActualPowerConsumptionRead(this.ReadNode), FeatureSet.EnergyMeter.ActualPowerConsumption);
        }

        // not all devices have to support this script version
        UnitOfEnergyFeature energyScriptV4 = script as UnitOfEnergyFeature;
        // Optional unit reads; the consumed and total units are requested as separate items.
        if (energyScriptV4 != null)
        {
            ExecuteReadWriteFunction(() => energyScriptV4.QueueUnitOfEnergyRead(this.ReadNode), FeatureSet.EnergyMeter.UnitOfEnergyConsumed);
            ExecuteReadWriteFunction(() => energyScriptV4.QueueUnitOfEnergyTotalRead(this.ReadNode), FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal);
        }
        
    }
    /// <summary>
    /// Write the feature configuration to the device
    /// </summary>
    public override void WriteConfiguration()
    {
        // Auto Reset Features for EnergyMeters
        bool resetRequested = Data.AutoResetEnergy;

        if (resetRequested)
        {
            // reset time is set  and feature is not already on reset mode
            bool resetEnableMode = Data.ResetEnabled.Value;

            // The reset command is sent only while ResetEnabled is false, so a feature already in
            // reset mode is not reset again.
            if (!resetEnableMode)
            {
                // turn on reset mode
                ExecuteReadWriteFunction(WriteConfigurationEnergyConsumed, FeatureSet.EnergyMeter.EnergyConsumed);

                // The local copy is cleared to match the counter just reset on the device, without
                // waiting for a new read.
                Data.Energy.Value = (UInt64)0;
                
               // reset regular mode feature
                Data.ResetEnabled.Value = false;
            }
        }
    }


    /// <summary>
    /// Handles a property refresh after a featuredata-request
    /// </summary>
    /// <param name="featureName">Featurename which has to be refreshed</param>
    public override void HandleFeatureDataReceived(String featureName)
    {
        // This table is fetched once for the regular handlers; the values overload fetches it
        // again by name.
        System.Data.DataTable featureData = Script.GetData(featureName);

        HandleFeatureData(featureName, featureData);
        // Both overloads run for every received feature; each checks the script type and feature
        // name itself, so at most the matching handlers act.
        HandleFeatureData(featureName);
    }

    /// <summary>
    /// Handles datareceived for featureproperties
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    private void HandleFeatureData(string featureName)
    {
        EnergyMeterFeatureBase energyMeterScript = Script as EnergyMeterFeatureBase;

        // All twelve handlers read the same row, so the values table must hold every listed column
        // in row 0; a missing column or an empty table throws.
        if (energyMeterScript != null && featureName == FeatureSet.EnergyMeter.Values)
        {
            System.Data.DataTable data = Script.GetData(featureName);
            HandleActiveEnergyData(data);
            HandleActiveEnergyResetableData(data);
            HandleUnitForPowerData(data);
            HandleActivePowerData(data);
            HandleUnitForEnergyData(data);
            HandleUnitForEnergyResettableData(data);
            HandleApparentEnergyData(data);
            HandleApparentEnergyResetableData(data);
            HandleApparentPowerData(data);
            HandleActiveEnergyLoadsideData(data);
            HandleActiveEnergyLoadsideResettableData(data);
            HandleActivePowerLoadsideData(data);
        }
    }

    /// <summary>
    /// Handles datareceived for regular featureproperties
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    /// <param name="featureData">Data which has to be handled</param>
    private void HandleFeatureData(String featureName, System.Data.DataTable featureData)
    {
        EnergyConsumedFeatureBase script = Script as EnergyConsumedFeatureBase;

        if (script != null)
        {
            HandleEnergyConsumedTotalData(featureName, featureData);
            HandleEnergyConsumedData(featureName, featureData);
            HandleActualPowerConsumptionData(featureName, featureData);
            HandleEnergyConsumedTotalUnitData(featureName, featureData);
            HandleEnergyConsumedUnitData(featureName, featureData);
        }
    }
    #endregion

    #region GetValues

    /// <summary>
    /// Handle ActualPowerConsumption data
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActualPowerConsumptionData(String featureName, System.Data.DataTable data)
    {
        if (featureName == FeatureSet.EnergyMeter.ActualPowerConsumption)
        {
            // Unboxing needs the cell to be exactly ulong; a boxed value of another numeric type
            // throws InvalidCastException rather than converting.
            ulong consumedPower = (ulong)data.Rows[0][FeatureSet.EnergyMeter.ActualPowerConsumption];
            Data.ActualPowerConsumption.Value = consumedPower;
        }
    }

    /// <summary>
    /// Handle EnergyConsumedTotal data
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleEnergyConsumedTotalData(String featureName, System.Data.DataTable data)
    {
        if (featureName == FeatureSet.EnergyMeter.EnergyConsumedTotal)
        {
            UInt64 tempEnergyTotal = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.EnergyConsumedTotal];
            TempData.EnergyTotal.Value = tempEnergyTotal;
            // ResetEnabled arrives as UInt16 in this table; any nonzero value counts as enabled.
            // The unboxing cast throws if the column holds another type.
            TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.ResetEnabled] > 0 ? true : false;
        }
    }

    /// <summary>
    /// Handle EnergyConsumed data
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleEnergyConsumedData(String featureName, System.Data.DataTable data)
    {
        if (featureName == FeatureSet.EnergyMeter.EnergyConsumed)
        {
            UInt64 tempEnergy = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.EnergyConsumed];
            TempData.Energy.Value = tempEnergy;
            // EnergyConsumed and EnergyConsumedTotal replies both carry the reset flag, so
            // whichever arrives last sets TempData.ResetEnabled.
            TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.ResetEnabled] > 0 ? true : false;
        }
    }

    // Handle new reset modes
    /// <summary>
    /// Handle ActiveEnergy data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActiveEnergyData(System.Data.DataTable data)
    {
        UInt64 ActiveEnergyData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ActiveEnergy];
        TempData.ActiveEnergyConsumption.Value = ActiveEnergyData;
        TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.AutoReset] > 0 ? true : false;
    }

    /// <summary>
    /// Handle ActiveEnergyResetable data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActiveEnergyResetableData(System.Data.DataTable data)
    {
        UInt64 ActiveEnergyResetableData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ActiveEnergyResettable];
        TempData.ActiveEnergyResettableConsumption.Value = ActiveEnergyResetableData;
    }

    /// <summary>
    /// Handle UnitForPower data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleUnitForPowerData(System.Data.DataTable data)
    {
        // Units arrive as signed bytes and are passed unchanged to the view model setter, which
        // owns their meaning.
        SByte UnitForPowerData = (SByte)data.Rows[0][FeatureSet.EnergyMeter.UnitForPower];
        TempData.SetUnitForPower(UnitForPowerData);
    }

    /// <summary>
    /// Handle ActivePower data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActivePowerData(System.Data.DataTable data)
    {
        UInt64 ActivePowerData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ActivePower];
        TempData.ActivePowerConsumption.Value = ActivePowerData;
        TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.AutoReset] > 0 ? true : false;
    }

    /// <summary>
    /// Handle UnitForEnergy data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleUnitForEnergyData(System.Data.DataTable data)
    {
        SByte UnitForEnergyData = (SByte)data.Rows[0][FeatureSet.EnergyMeter.UnitForEnergy];
        TempData.SetUnitForEnergy(UnitForEnergyData);
    }
    /// <summary>
    /// Handle UnitForEnergyResettable data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleUnitForEnergyResettableData(System.Data.DataTable data)
    {
        SByte UnitForEnergyResettableData = (SByte)data.Rows[0][FeatureSet.EnergyMeter.UnitForEnergyResettable];
        TempData.SetUnitForEnergyResettable(UnitForEnergyResettableData);
    }
    /// <summary>
    /// Handle ApparentEnergy data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleApparentEnergyData(System.Data.DataTable data)
    {
        UInt64 ApparentEnergyData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ApparentEnergy];
        TempData.ApparentEnergyConsumption.Value = ApparentEnergyData;
        TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.AutoReset] > 0 ? true : false;
    }
    /// <summary>
    /// Handle ApparentEnergyResetable data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleApparentEnergyResetableData(System.Data.DataTable data)
    {
        UInt64 ApparentEnergyResetableData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ApparentEnergyResettable];
        TempData.ApparentEnergyResettableConsumption.Value = ApparentEnergyResetableData;
    }
    /// <summary>
    /// Handle ApparentPower data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleApparentPowerData(System.Data.DataTable data)
    {
        UInt64 ApparentPowerData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ApparentPower];
        TempData.ApparentPowerConsumption.Value = ApparentPowerData;
        TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.AutoReset] > 0 ? true : false;
    }
    /// <summary>
    /// Handle ActiveEnergyLoadside data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActiveEnergyLoadsideData(System.Data.DataTable data)
    {
        UInt64 ActiveEnergyLSData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ActiveEnergyLoadside];
        TempData.ActiveEnergyLoadsideConsumption.Value = ActiveEnergyLSData;
        TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.AutoReset] > 0 ? true : false;
    }
    /// <summary>
    /// Handle ActiveEnergyLoadsideResettable data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActiveEnergyLoadsideResettableData(System.Data.DataTable data)
    {
        UInt64 ActiveEnergyLSResettableData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ActiveEnergyLoadsideResettable];
        TempData.ActiveEnergyLoadsideResettableConsumption.Value = ActiveEnergyLSResettableData;
    }
    /// <summary>
    /// Handle ActivePowerLoadside data
    /// </summary>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleActivePowerLoadsideData(System.Data.DataTable data)
    {
        UInt64 ActivePowerLSData = (UInt64)data.Rows[0][FeatureSet.EnergyMeter.ActivePowerLoadside];
        TempData.ActivePowerLoadsideConsumption.Value = ActivePowerLSData;
        TempData.ResetEnabled.Value = (UInt16)data.Rows[0][FeatureSet.EnergyMeter.AutoReset] > 0 ? true : false;
    }

    /// <summary>
    /// Handle EnergyConsumedUnit data
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleEnergyConsumedUnitData(String featureName, System.Data.DataTable data)
    {
        if (featureName == FeatureSet.EnergyMeter.UnitOfEnergyConsumed)
        {
            SByte tempEnergyUnit = (SByte)data.Rows[0][FeatureSet.EnergyMeter.UnitOfEnergyConsumed];
            TempData.SetEnergyConsumedUnit(tempEnergyUnit);
        }
    }
    
    /// <summary>
    /// Handle EnergyConsumedTotalUnit data
    /// </summary>
    /// <param name="featureName">Featurename whichs data has been updated</param>
    /// <param name="data">Data array that should be parsed</param>
    private void HandleEnergyConsumedTotalUnitData(String featureName, System.Data.DataTable data)
    {
        if (featureName == FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal)
        {
            SByte tempEnergyTotalUnit = (SByte)data.Rows[0][FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal];
            TempData.SetEnergyConsumedTotalUnit(tempEnergyTotalUnit);
        }
    }
    #endregion

    #region SetValues

    /// <summary>
    /// Write the feature configuration
    /// </summary>
    private void WriteConfigurationEnergyConsumed()
    {
        ((EnergyConsumedFeatureBase)Script).ResetEnergyConsumed(WriteNode);
    }

    #endregion

    #endregion
}
