/*
 * Moves load specification values between the view model, the device script and saved feature
 * files. A read queues a script read, and when the Values result arrives it copies the first table
 * rows into the temporary model. A write packs the current model into six bytes and queues a
 * script write. GetFeatureData and SetFeatureData turn the model into item tables and back, using
 * the same item names and column types as the script.
 */
using System.Data;
using System;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureSrBridgeLoadSpecification;
using NetworkLayout;
using Utility;
using Utility.Types;

class SrBridgeLoadSpecificationDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    private const int FIRST_BYTE_SHIFT = 8;

    public SrBridgeLoadSpecificationDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.SrBridgeLoadSpecification)
    { }

    private SrBridgeLoadSpecificationViewModelData data
    {
        get
        {
            return (SrBridgeLoadSpecificationViewModelData)Model;
        }
    }

    private SrBridgeLoadSpecificationViewModelData tempData
    {
        get
        {
            return (SrBridgeLoadSpecificationViewModelData)TempModel;
        }
    }
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureItemData minLampDetectionLevelItem; 

        FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        // An invalid model is reported and yields a FeatureData with no items, as does a false
        // allowSaving.
        if (!data.IsValid)
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(message, null);
            return featureData;
        }

        if (allowSaving)
        {
            DataTable powerLimitTable = new DataTable(FeatureSet.SrBridgeLoadSpecification.PowerLimit);
            powerLimitTable.Columns.Add(FeatureSet.SrBridgeLoadSpecification.PowerLimit, typeof(int));
            powerLimitTable.Rows.Add(data.PowerLimit.Value);

            FeatureItemData powerLimititem = new FeatureItemData
            {
                ItemName = FeatureSet.SrBridgeLoadSpecification.PowerLimit,
                FeatureData = powerLimitTable
            };
            featureData.ItemData.Add(powerLimititem.ItemName, powerLimititem);


            DataTable minLampDetectionTable = new DataTable(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel);
            minLampDetectionTable.Columns.Add(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel, typeof(byte));
            minLampDetectionTable.Rows.Add(data.MinimumLampDetectionDimLevel.Value);


            minLampDetectionLevelItem = new FeatureItemData
            {
                ItemName = FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel,
                FeatureData = minLampDetectionTable
            };
            featureData.ItemData.Add(minLampDetectionLevelItem.ItemName, minLampDetectionLevelItem);
        }
        

        return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        FeatureItemData item;

        // Works on a clone so the live model is unchanged; this.data is needed because the
        // parameter named data hides the property.
        SrBridgeLoadSpecificationViewModelData newModel = (SrBridgeLoadSpecificationViewModelData)this.data.Clone();

        if (allowLoadingConfiguration)
        {
            newModel.SuspendEvents();

            item = data.ItemData[FeatureSet.SrBridgeLoadSpecification.PowerLimit];
            // Unboxing casts: the stored cells must be exactly int and byte, as GetFeatureData
            // writes them, or an InvalidCastException is thrown; only row 0 is read.
            newModel.PowerLimit.Value = (int)item.FeatureData.Rows[0][FeatureSet.SrBridgeLoadSpecification.PowerLimit];

            item = data.ItemData[FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel];
            newModel.MinimumLampDetectionDimLevel.Value = (byte)item.FeatureData.Rows[0][FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel];

            newModel.ResumeEvents();
        }
        
        // Runs whether or not values were loaded.
        newModel.Validate();

        return newModel;
    }


    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.SrBridgeLoadSpecification.Values)
        {
            var tablePowerLimit = Script.GetData(FeatureSet.SrBridgeLoadSpecification.PowerLimit);
            // Row 0 is the row the script's read handler added after QueueRead cleared the tables;
            // an empty table here would throw.
            tempData.PowerLimit.Value = tablePowerLimit.Rows[0].Field<int>(FeatureSet.SrBridgeLoadSpecification.PowerLimit);

            var tableMinLampDetectionLevel = Script.GetData(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel);
            tempData.MinimumLampDetectionDimLevel.Value = tableMinLampDetectionLevel.Rows[0].Field<byte>(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel);
        }
    }

    public override void ReadConfiguration()
    {
        // The cast to the concrete script throws if Script is of another type; QueueRead itself
        // lives on the base class.
        LoadSpecificationScriptBase script = (LoadSpecificationScript)Script;
        base.ExecuteReadWriteFunction(() => script.QueueRead(this.ReadNode), FeatureSet.SrBridgeLoadSpecification.Values);
        return;
    }

    public override void WriteConfiguration()
    {
        LoadSpecificationScriptBase script = (LoadSpecificationScript)Script;
        // Example: power limit 300 is 0x012C, giving higher byte 0x01 and lower byte 0x2C; only
        // the low 16 bits are sent.
        byte powerLimitLowerByte = (byte)(data.PowerLimit.Value & 0xFF);
        byte powerLimitHigherByte = (byte)(data.PowerLimit.Value >> FIRST_BYTE_SHIFT & 0xFF);
        // Bytes 2 to 4 stay zero, so the write sets those device bytes to 0 while matching the
        // six-byte layout the read parses.
        byte[] loadSpecValue = new byte[6];
        loadSpecValue[0] = powerLimitHigherByte;
        loadSpecValue[1] = powerLimitLowerByte;
        loadSpecValue[5] = data.MinimumLampDetectionDimLevel.Value;
        // WriteNode is read when the queued action runs, not when the lambda is made.
        Action action = () => script.QueueWrite(loadSpecValue, WriteNode);
        base.ExecuteReadWriteFunction(action, FeatureSet.SrBridgeLoadSpecification.Values);
    }
}
