/*
 * Moves the relay behavior value between the view model, a saved feature file and the device.
 * GetFeatureData packs the current value into a one-column DataTable, and SetFeatureData unpacks
 * one into a validated clone without touching Model. ReadConfiguration and WriteConfiguration
 * queue script requests. When a read finishes, HandleFeatureDataReceived copies the table value
 * into TempModel.
 */
using System.Data;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureSrBridgeRelaySwitchedOutput;
using Utility;

internal class SrBridgeRelayDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Both casts throw InvalidCastException if Model or TempModel is of another type.
    /// </summary>
    private SrBridgeRelaySwitchedOutputViewModelData VMData { get { return (SrBridgeRelaySwitchedOutputViewModelData)Model; } }
    private SrBridgeRelaySwitchedOutputViewModelData VMTempData { get { return (SrBridgeRelaySwitchedOutputViewModelData)TempModel; } }

    public SrBridgeRelayDataHandler(FeatureViewModel viewModel)
        : base(viewModel, FeatureSet.SrBridgeRelaySwitchedOutput)
    {
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // A FeatureData is always returned; an invalid model or allowSaving false leaves it with
        // no items.
        var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!VMData.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
        }

        else if (allowSaving)
        {

            var featureData = new DataTable(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior);
            
            featureData.Columns.Add(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, typeof(byte));

            featureData.Rows.Add(VMData.RelayBehavior.Value);
            var featureItemData = new FeatureItemData { ItemName = FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, FeatureData = featureData };
            data.ItemData.Add(featureItemData.ItemName, featureItemData);
            
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // A missing item raises an error message and the method returns null.
        if (!data.ItemData.ContainsKey(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior))
        {
            InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
        }
        
        else
        {
            // Loading into a clone keeps Model unchanged. When allowLoadingConfiguration is false,
            // the clone keeps the current value and is only validated.
            var tempModel = (SrBridgeRelaySwitchedOutputViewModelData) VMData.Clone();
            
            if (allowLoadingConfiguration)
            {
                var itemData = data.ItemData[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior];
                // Only the first row is read; an empty table throws, and a value not boxed as a
                // byte throws InvalidCastException on unboxing.
                tempModel.RelayBehavior.Value = (byte)itemData.FeatureData.Rows[0][FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior];
            }

            tempModel.Validate();
            return tempModel;
        }
        return null;
    }
    
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public override void ReadConfiguration()
    {
        var script = (SrBridgeRelayScript)Script;
        ExecuteReadWriteFunction(() => script.RequestRead(ReadNode), FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior);
    }

    public override void WriteConfiguration()
    {
        var script = (SrBridgeRelayScript)Script;
        // The value is copied into the array now, so later edits to the view model do not change
        // what the queued write sends.
        var data = new byte[1];
        data[0] = VMData.RelayBehavior.Value;
        ExecuteReadWriteFunction(() => script.RequestWrite(data, WriteNode), FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior)
        {
            var fd = Script.GetData(featureName);
    
            // The row comes from the script's read callback, and RequestRead cleared the table
            // beforehand, so Rows[0] is the new value.
            VMTempData.RelayBehavior.Value = (byte)fd.Rows[0][FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior];
        }
    }
}
