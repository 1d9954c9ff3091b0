/*
 * Moves the Fcc feature's settings between the view model, a provisioning file and a device
 * reached through a script. GetFeatureData packs the enabled flag and four integer settings (test
 * id, ZigBee channel, transmit power, light level) into one single-column, single-row DataTable
 * per item. SetFeatureData turns such tables back into a validated clone of the model and leaves
 * the live model unchanged. Device reads and writes are queued through ExecuteReadWriteFunction,
 * and values read back arrive in HandleFeatureDataReceived, which stores them on TempModel. The
 * two write paths check the privileges data to choose between writing a part, reading it back
 * instead, or throwing.
 */
using System;
using System.Data;
using System.Linq;
using FeatureFcc;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

internal class FccFeatureHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Consulted only by WriteConfiguration and WriteEnabled, to decide whether the enabled flag or
    /// the configuration is written, read back, or causes an ArgumentException.
    /// </summary>
    readonly PrivilegesData _privilegesData;

    #region Constructor

    public FccFeatureHandler(FeatureViewModel viewModel, PrivilegesData privilegesData)
        : base(viewModel, FeatureSet.Fcc)
    {
        _privilegesData = privilegesData;
    }

    #endregion Constructor

    /// <summary>
    /// Both accessors cast the base models to FccViewModelData, so a base model of any other type
    /// throws InvalidCastException on first use.
    /// </summary>
    private FccViewModelData Model
    {
        get { return (FccViewModelData)base.Model; }
    }

    private FccViewModelData TempModel
    {
        get { return (FccViewModelData)base.TempModel; }
    }
    #region IFileDataHandler Members

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The id, extension and version are set even when the method returns early, so callers get
        // this header whether or not any items are added.
        var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // An invalid model is reported through the error callback and yields the header-only data
        // rather than an exception.
        if (!Model.IsValid)
        {
            const string errorMsg = "Failed to load provisioning data file. Invalid data.";

            InvokeErrorMessage(errorMsg, null);
            return featureData;
        }

        // Each item uses the same string as table name, column name and ItemData key.
        // SetFeatureData looks items up by key and reads row 0 by that column name, so these must
        // stay identical.
        if (allowSaving)
        {
            var enabledDataTable = new DataTable(FeatureSet.Fcc.Enabled);
            enabledDataTable.Columns.Add(FeatureSet.Fcc.Enabled, typeof(bool));
            enabledDataTable.Rows.Add(Model.FeatureEnabled);
            var enabledItem = new FeatureItemData { ItemName = FeatureSet.Fcc.Enabled, FeatureData = enabledDataTable };
            featureData.ItemData.Add(enabledItem.ItemName, enabledItem);

            var testIdDataTable = new DataTable(FeatureSet.Fcc.TestId);
            // The column type is int, which the (int) unboxing in SetFeatureData depends on; a
            // long or short column would make that cast throw.
            testIdDataTable.Columns.Add(FeatureSet.Fcc.TestId, typeof(int));
            testIdDataTable.Rows.Add(Model.TestId.Value);
            var testIdItem = new FeatureItemData { ItemName = FeatureSet.Fcc.TestId, FeatureData = testIdDataTable };
            featureData.ItemData.Add(testIdItem.ItemName, testIdItem);

            var zigBeeChannelDataTable = new DataTable(FeatureSet.Fcc.ZigBeeChannel);
            zigBeeChannelDataTable.Columns.Add(FeatureSet.Fcc.ZigBeeChannel, typeof(int));
            zigBeeChannelDataTable.Rows.Add(Model.ZigBeeChannel.Value);
            var zigBeeChannelItem = new FeatureItemData { ItemName = FeatureSet.Fcc.ZigBeeChannel, FeatureData = zigBeeChannelDataTable };
            featureData.ItemData.Add(zigBeeChannelItem.ItemName, zigBeeChannelItem);

            var txPowerDataTable = new DataTable(FeatureSet.Fcc.TxPower);
            txPowerDataTable.Columns.Add(FeatureSet.Fcc.TxPower, typeof(int));
            txPowerDataTable.Rows.Add(Model.TxPower.Value);
            var txPowerItem = new FeatureItemData { ItemName = FeatureSet.Fcc.TxPower, FeatureData = txPowerDataTable };
            featureData.ItemData.Add(txPowerItem.ItemName, txPowerItem);

            var lightLevelDataTable = new DataTable(FeatureSet.Fcc.LightLevel);
            lightLevelDataTable.Columns.Add(FeatureSet.Fcc.LightLevel, typeof(int));
            lightLevelDataTable.Rows.Add(Model.LightLevel.Value);
            var lightLevelItem = new FeatureItemData { ItemName = FeatureSet.Fcc.LightLevel, FeatureData = lightLevelDataTable };
            featureData.ItemData.Add(lightLevelItem.ItemName, lightLevelItem);
        }

        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // The message embeds the type name of FeatureData, not the parameter name, which is passed
        // separately as "data".
        if (data == null)
        {
            throw new ArgumentNullException(
                "data", string.Format("Parameter {0} cannot be null.", typeof(FeatureData)));
        }

        var keyList = new []
            {
                FeatureSet.Fcc.Enabled,
                FeatureSet.Fcc.TestId,
                FeatureSet.Fcc.ZigBeeChannel,
                FeatureSet.Fcc.TxPower,
                FeatureSet.Fcc.LightLevel
            };
        // All five items must be present even if the flags ask for only part of them; for example,
        // loading just the enabled flag still fails when TestId is missing. Failure reports an
        // error and returns null instead of a partial model.
        if (!keyList.Any() ||
              !keyList.All(data.ItemData.ContainsKey))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
            return null;
        }

        // Values are written into a clone, so a file that throws part way through leaves Model
        // untouched. With both flags false the result is simply a validated copy of the current
        // model.
        var tempData = (FccViewModelData)Model.Clone();
        if (allowLoadingEnabled)
        {
            var enabledData = data.ItemData[ FeatureSet.Fcc.Enabled];
            // The cell is unboxed directly, so an empty table throws IndexOutOfRangeException and
            // a DBNull or non-bool value throws InvalidCastException.
            tempData.FeatureEnabled = (bool)enabledData.FeatureData.Rows[0][FeatureSet.Fcc.Enabled];
        }
        if (allowLoadingConfiguration)
        {
            var itemData = data.ItemData[FeatureSet.Fcc.TestId];

                tempData.TestId.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.Fcc.TestId];
            
                itemData = data.ItemData[FeatureSet.Fcc.ZigBeeChannel];
                tempData.ZigBeeChannel.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.Fcc.ZigBeeChannel];
            
                itemData = data.ItemData[FeatureSet.Fcc.TxPower];
                tempData.TxPower.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.Fcc.TxPower];
            
                itemData = data.ItemData[FeatureSet.Fcc.LightLevel];
                tempData.LightLevel.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.Fcc.LightLevel];
        }
        // Validation runs on every returned model, so its validity reflects whatever was just
        // loaded.
        tempData.Validate();
        return tempData;
    }

    /// <summary>
    /// This is the same check GetFeatureData uses to decide whether to emit any items.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    #endregion IFileDataHandler Members

    #region DeviceDataHandler Members

    /// <summary>
    /// Updates go to TempModel, not Model. Names that match none of the five branches, such as Crc,
    /// are read from the script but change nothing. Field&lt;T&gt; with a non-nullable type throws
    /// if the cell is DBNull.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable table = Script.GetData(featureName);
        if (featureName == FeatureSet.Fcc.Enabled)
        {
            TempModel.FeatureEnabled = table.Rows[0].Field<bool>(FeatureSet.Fcc.Enabled);
        }
        else if (featureName == FeatureSet.Fcc.TestId)
        {
            TempModel.TestId.Value = table.Rows[0].Field<int>(FeatureSet.Fcc.TestId);
        }
        else if (featureName == FeatureSet.Fcc.ZigBeeChannel)
        {
            TempModel.ZigBeeChannel.Value = table.Rows[0].Field<int>(FeatureSet.Fcc.ZigBeeChannel);
        }
        else if (featureName == FeatureSet.Fcc.TxPower)
        {
            TempModel.TxPower.Value = table.Rows[0].Field<int>(FeatureSet.Fcc.TxPower);
        }
        else if (featureName == FeatureSet.Fcc.LightLevel)
        {
            TempModel.LightLevel.Value = table.Rows[0].Field<int>(FeatureSet.Fcc.LightLevel);
        }
    }

    #endregion DeviceDataHandler Members

    #region Features Interface Functions

    /// <summary>
    /// Only the four settings are read; the enabled flag is read separately by ReadEnabled.
    /// </summary>
    public override void ReadConfiguration()
    {
        var script = (FccFeatureScript)Script;

        // read lower levels
        ExecuteReadWriteFunction(
            () => script.QueueTestIdRead(ReadNode),
            FeatureSet.Fcc.TestId);

        ExecuteReadWriteFunction(
            () => script.QueueZigbeeChannelRead(ReadNode),
            FeatureSet.Fcc.ZigBeeChannel);

        ExecuteReadWriteFunction(
            () => script.QueueTxPowerRead(ReadNode),
            FeatureSet.Fcc.TxPower);

        ExecuteReadWriteFunction(
            () => script.QueueLightLevelRead(ReadNode),
            FeatureSet.Fcc.LightLevel);
    }

    public override void WriteConfiguration()
    {
        var script = (FccFeatureScript)Script;

        // Without the enabled-write privilege the flag is read back from the device instead;
        // lacking the read privilege as well, an ArgumentException is thrown before anything is
        // queued. This method never writes the enabled flag itself.
        if (!_privilegesData.AllowEnabledWrite)
        {
            if (!_privilegesData.AllowEnabledRead)
            {
                throw new ArgumentException();
            }

            ExecuteReadWriteFunction(
                () => script.QueueEnabledRead(ReadNode),
                FeatureSet.Fcc.Enabled);
        }

        // write lower levels
        ExecuteReadWriteFunction(
            () => script.QueueTestIdWrite(Model.TestId.Value, WriteNode),
            FeatureSet.Fcc.TestId);

        ExecuteReadWriteFunction(
            () => script.QueueZigbeeChannelWrite(Model.ZigBeeChannel.Value, WriteNode),
            FeatureSet.Fcc.ZigBeeChannel);

        ExecuteReadWriteFunction(
            () => script.QueueTxPowerWrite(Model.TxPower.Value, WriteNode),
            FeatureSet.Fcc.TxPower);

        ExecuteReadWriteFunction(
            () => script.QueueLightLevelWrite(Model.LightLevel.Value, WriteNode),
            FeatureSet.Fcc.LightLevel);

        // The Crc write is queued last, after all four setting writes.
        ExecuteReadWriteFunction(
            () => script.QueueCrcWrite(WriteNode),
            FeatureSet.Fcc.Crc);
    }

    public override void ReadEnabled()
    {
        // A model without an enabled flag makes this a no-op, and WriteEnabled returns early the
        // same way.
        if (!Model.HasEnabled)
        {
            return;
        }

        var script = (FccFeatureScript)Script;

        // read lower levels
        ExecuteReadWriteFunction(
            () => script.QueueEnabledRead(ReadNode),
            FeatureSet.Fcc.Enabled);
    }

    public override void WriteEnabled()
    {
        if (!Model.HasEnabled)
        {
            return;
        }

        var script = (FccFeatureScript)Script;

        // This mirrors WriteConfiguration with the roles swapped: without the configuration-write
        // privilege the four settings are read back, and without read rights too it throws before
        // queuing anything.
        if (!_privilegesData.AllowConfigurationWrite)
        {
            if (!_privilegesData.AllowConfigurationRead)
            {
                throw new ArgumentException();
            }

            ExecuteReadWriteFunction(() => script.QueueTestIdRead(ReadNode), FeatureSet.Fcc.TestId);
            ExecuteReadWriteFunction(() => script.QueueZigbeeChannelRead(ReadNode), FeatureSet.Fcc.ZigBeeChannel);
            ExecuteReadWriteFunction(() => script.QueueTxPowerRead(ReadNode), FeatureSet.Fcc.TxPower);
            ExecuteReadWriteFunction(() => script.QueueLightLevelRead(ReadNode), FeatureSet.Fcc.LightLevel);
        }
        ExecuteReadWriteFunction(() => script.QueueEnabledWrite(Model.FeatureEnabled, WriteNode), FeatureSet.Fcc.Enabled);
        // A Crc write is queued only when configuration write is not allowed. With write rights,
        // WriteEnabled queues no Crc write of its own.
        if (!_privilegesData.AllowConfigurationWrite)
        {
            ExecuteReadWriteFunction(() => script.QueueCrcWrite(WriteNode), FeatureSet.Fcc.Crc);
        }
    }


    #endregion Features Interface Functions
}
