/*
 * Converts the self-contained emergency settings between the view model, file-storable data tables
 * and the device script. GetFeatureData flattens the model into three named tables (main values,
 * battery type, battery capacity), turning region, self-test mode and battery type bytes into
 * strings through the defaults dictionaries. SetFeatureData reverses that mapping into a validated
 * clone of the model. WriteConfiguration sends the values through the script, and
 * HandleFeatureDataReceived copies the script's tables into the temporary model as raw bytes.
 */
using System;
using System.Data;
using System.Linq;
using NetworkLayout;
using Utility;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureSelfContainedEmergency;

internal class SelfContainedEmergencyDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
  public SelfContainedEmergencyDataHandler(FeatureViewModel viewModel)
      : base(viewModel, FeatureSet.SelfContainedEmergency)
  {
  }

  /// <summary>
  /// Hides the base Model to expose the typed data; the `as` cast gives null if the base model is
  /// of another type.
  /// </summary>
  private new SelfContainedEmergencyViewModelData Model
  {
    get { return base.Model as SelfContainedEmergencyViewModelData; }
  }

  /// <summary>
  /// Typed view of TempModel. HandleFeatureDataReceived writes values from the script here, not
  /// into Model.
  /// </summary>
  private SelfContainedEmergencyViewModelData Temp
  {
    get { return TempModel as SelfContainedEmergencyViewModelData; }
  }

  public bool IsDataValidForSaving()
  {
    return Model.IsValid;
  }

  /// <summary>
  /// With allowSaving false, the result carries only the id, extension and version and has no item
  /// tables.
  /// </summary>
  public FeatureData GetFeatureData(bool allowSaving)
  {
    #region Check Validity

    // An invalid model reports an error and returns null instead of partial data.
    if (!Model.IsValid)
    {
      string invalidDataMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
      InvokeErrorMessage(invalidDataMessage, null);
      return null;
    }

    #endregion Check Validity

    FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

    if (allowSaving)
    {
      #region Main Configuration

      // The column order matches the Rows.Add arguments and the byte order in GetWriteData: power,
      // region, accept time, self-test mode, function interval, duration interval. The region and
      // mode columns hold the dictionary strings, not the bytes. The dictionary indexer throws
      // KeyNotFoundException if a model byte is not a key.
      DataTable mainTable = new DataTable(FeatureSet.SelfContainedEmergency.Values);
      mainTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmOutputPowerPct, typeof(byte));
      mainTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmRegion, typeof(string));
      mainTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime, typeof(byte));
      mainTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmSelfTestMode, typeof(string));
      mainTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmFunctionTestInterval, typeof(byte));
      mainTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmDurationTestInterval, typeof(byte));
      mainTable.Rows.Add(
          Model.EmOutputPowerPct.Value,
          SelfContainedEmergencyViewModelDefaults.RegionDefaults[Model.EmRegion.Value],
          Model.EmDurationTestAcceptTime.Value,
          SelfContainedEmergencyViewModelDefaults.SelfTestModeDefaults[Model.EmSelfTestMode.Value],
          Model.EmFunctionTestInterval.Value,
          Model.EmDurationTestInterval.Value);
      FeatureItemData mainItemData = new FeatureItemData()
      {
        ItemName = FeatureSet.SelfContainedEmergency.Values,
        FeatureData = mainTable
      };

      #endregion Main Configuration

      #region Battery Type

      DataTable batteryTypeTable = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryType);
      batteryTypeTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryType, typeof(string));
      batteryTypeTable.Rows.Add(SelfContainedEmergencyViewModelDefaults.BatteryTypeDefaults[Model.EmBatteryType.Value]);
      FeatureItemData batteryTypeItemData = new FeatureItemData()
      {
        ItemName = FeatureSet.SelfContainedEmergency.EmBatteryType,
        FeatureData = batteryTypeTable
      };

      #endregion Battery Type

      #region Battery Capacity

      DataTable batteryCapacityTable = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
      batteryCapacityTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryCapacity, typeof(string));
      // Capacity is stored as the model's string form, which SetFeatureData maps back through
      // GetBatteryCapacityOptions.
      batteryCapacityTable.Rows.Add(Model.GetBatteryCapacity());
      FeatureItemData batteryCapacityItemData = new FeatureItemData()
      {
        ItemName = FeatureSet.SelfContainedEmergency.EmBatteryCapacity,
        FeatureData = batteryCapacityTable
      };

      #endregion Battery Capacity

      // Each item is keyed by its table name, the same keys that SetFeatureData looks up.
      featureData.ItemData.Add(mainItemData.ItemName, mainItemData);
      featureData.ItemData.Add(batteryCapacityItemData.ItemName, batteryCapacityItemData);
      featureData.ItemData.Add(batteryTypeItemData.ItemName, batteryTypeItemData);
    }

    return featureData;
  }

  /// <summary>
  /// Before loading, only the main values item is checked for; the battery type and capacity items
  /// are read without a check. allowLoadingEnabled is not read.
  /// </summary>
  public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
  {
    if (!data.ItemData.ContainsKey(FeatureSet.SelfContainedEmergency.Values))
    {
      string invalidDataMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
      InvokeErrorMessage(invalidDataMessage, null);
      return null;
    }

    // Edits go to a clone, so Model stays unchanged even if loading stops partway.
    var copyModel = Model.Clone() as SelfContainedEmergencyViewModelData;

    // When configuration loading is not allowed, the clone is only validated and returned with
    // Model's current values.
    if (allowLoadingConfiguration)
    {
      FeatureItemData mainItemData = data.ItemData[FeatureSet.SelfContainedEmergency.Values];
      FeatureItemData batteryTypeItemData = data.ItemData[FeatureSet.SelfContainedEmergency.EmBatteryType];
      FeatureItemData batteryCapacityItemData = data.ItemData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity];

      //Load Main Configuration
      copyModel.EmFunctionTestInterval.Value = (byte)mainItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmFunctionTestInterval];
      copyModel.EmOutputPowerPct.Value = (byte)mainItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmOutputPowerPct];
      copyModel.EmDurationTestInterval.Value = (byte)mainItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestInterval];
      copyModel.EmDurationTestAcceptTime.Value = (byte)mainItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime];

      string value;
      value = mainItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmRegion].ToString();
      // Reverse lookup from stored string to key. An unmatched string gives the default pair, so
      // the key becomes 0 for a numeric key type.
      copyModel.EmRegion.Value = SelfContainedEmergencyViewModelDefaults.RegionDefaults.FirstOrDefault(region => region.Value == value).Key;

      value = mainItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmSelfTestMode].ToString();
      copyModel.EmSelfTestMode.Value = SelfContainedEmergencyViewModelDefaults.SelfTestModeDefaults.FirstOrDefault(selfTestMode => selfTestMode.Value == value).Key;

      //Battery Type
      value = batteryTypeItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryType].ToString();
      copyModel.EmBatteryType.Value = SelfContainedEmergencyViewModelDefaults.BatteryTypeDefaults.FirstOrDefault(type => type.Value == value).Key;

      //Battery Capacity
      value = batteryCapacityItemData.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryCapacity].ToString();
      // Capacity is resolved against the clone's own options list, after the clone's battery type
      // has been set above.
      copyModel.EmBatteryCapacity.Value = GetBatteryCapacity(copyModel, value);
    }

    //Validate Data
    copyModel.Validate();

    return copyModel;
  }

  /// <summary>
  /// Only asks the script to clear its stored tables for ReadNode, under the Values name. Tables
  /// from the device are copied later by HandleFeatureDataReceived.
  /// </summary>
  public override void ReadConfiguration()
  {
    SelfContainedEmergencyBase emergencyScript = Script as SelfContainedEmergencyBase;
    if (emergencyScript != null)
    {
      // When Script is not a SelfContainedEmergencyBase, nothing is done.
      ExecuteReadWriteFunction(() => emergencyScript.ClearStoredTables(ReadNode), FeatureSet.SelfContainedEmergency.Values);
    }
  }

  public override void WriteConfiguration()
  {
    SelfContainedEmergencyBase emergencyScript = Script as SelfContainedEmergencyBase;
    if (emergencyScript != null)
    {
      // The six main values go out first as one block. Capacity and battery type are written
      // separately, each only when its model flag is set.
      ExecuteReadWriteFunction(() => emergencyScript.WriteValues(GetWriteData(), WriteNode), FeatureSet.SelfContainedEmergency.Values);

      if (Model.EnableManualSelection)
      {
        // Capacity is written only when manual selection is enabled.
        ExecuteReadWriteFunction(() => emergencyScript.WriteBatteryCapacity(Model.EmBatteryCapacity.Value, WriteNode), FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
      }

      if (Model.BatteryTypeConfigurableProperty)
      {
        // Battery type is written only when the model marks that property as configurable.
        ExecuteReadWriteFunction(() => emergencyScript.WriteBatteryType(Model.EmBatteryType.Value, WriteNode), FeatureSet.SelfContainedEmergency.EmBatteryType);
      }
    }
  }

  public override void HandleFeatureDataReceived(string featureName)
  {
    // A Values notification triggers the copy of all three tables, main, type and capacity, from
    // the script.
    if (featureName == FeatureSet.SelfContainedEmergency.Values)
    {
      DataTable data = Script.GetData(FeatureSet.SelfContainedEmergency.Values);

      // Each `(byte)` unboxes the cell and throws InvalidCastException if the column holds another
      // type.
      Temp.EmFunctionTestInterval.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmFunctionTestInterval];
      Temp.EmOutputPowerPct.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmOutputPowerPct];
      Temp.EmDurationTestInterval.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestInterval];
      Temp.EmDurationTestAcceptTime.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime];
      // Unlike SetFeatureData, region, self-test mode, battery type and capacity are taken as raw
      // bytes, with no dictionary mapping.
      Temp.EmRegion.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmRegion];
      Temp.EmSelfTestMode.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmSelfTestMode];

      // The `data` variable is reused for each further table, so every read uses the first row of
      // the table just fetched.
      data = Script.GetData(FeatureSet.SelfContainedEmergency.EmBatteryType);
      Temp.EmBatteryType.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryType];

      data = Script.GetData(FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
      Temp.EmBatteryCapacity.Value = (byte)data.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryCapacity];
    }
  }

  private static byte GetBatteryCapacity(SelfContainedEmergencyViewModelData model, string capacityValue)
  {
    // A capacity string that matches no option gives the default pair's key, 0.
    return model.GetBatteryCapacityOptions().FirstOrDefault(x => x.Value == capacityValue).Key;
  }

  private byte[] GetWriteData()
  {
    // The index order must match the main table's column order. For example, index 1 carries the
    // region byte and index 3 the self-test mode byte.
    byte[] writeData = new byte[6];

    writeData[0] = Model.EmOutputPowerPct.Value;
    writeData[1] = Model.EmRegion.Value;
    writeData[2] = Model.EmDurationTestAcceptTime.Value;
    writeData[3] = Model.EmSelfTestMode.Value;
    writeData[4] = Model.EmFunctionTestInterval.Value;
    writeData[5] = Model.EmDurationTestInterval.Value;

    return writeData;
  }
}
