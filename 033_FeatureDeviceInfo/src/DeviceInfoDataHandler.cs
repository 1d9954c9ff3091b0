using System.Data;
using System.Linq;
using FeatureDeviceInfo;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Exchanges the six identity texts between the view model, the device script and feature files.
/// Each text is an item of its own, named like its parameter and its script table.
/// </summary>
internal class DeviceInfoDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    private static readonly string[] ItemNames =
    {
        FeatureSet.DeviceInfo.DeviceModel,
        FeatureSet.DeviceInfo.DeviceLabel,
        FeatureSet.DeviceInfo.OrderCode,
        FeatureSet.DeviceInfo.LedReferenceBinCode,
        FeatureSet.DeviceInfo.LedColorCode,
        FeatureSet.DeviceInfo.LedBinCode
    };

    public DeviceInfoDataHandler(DeviceInfoViewModel viewModel) : base(viewModel, FeatureSet.DeviceInfo)
    {
    }

    private DeviceInfoViewModelData TypedModel => (DeviceInfoViewModelData)Model;

    private DeviceInfoFeatureScript DeviceScript => (DeviceInfoFeatureScript)Script;

    private static Parameter<string> Text(FeatureViewModel model, string itemName) => (Parameter<string>)model.Parameters[itemName];

    #region IFileDataHandler

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!Model.IsValid)
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId));
            return data;
        }

        if (allowSaving)
        {
            foreach (var itemName in ItemNames)
            {
                DataTable table = new DataTable(itemName);
                table.Columns.Add(itemName, typeof(string));
                table.Rows.Add(Text(Model, itemName).Value);
                data.ItemData.Add(itemName, new FeatureItemData { ItemName = itemName, FeatureData = table });
            }
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        if (!ItemNames.All(data.ItemData.ContainsKey))
        {
            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId));
            return null;
        }

        // The texts are loaded into a clone; the caller decides whether to take it.
        DeviceInfoViewModelData model = (DeviceInfoViewModelData)TypedModel.Clone();

        if (allowLoadingConfiguration)
        {
            model.SuspendEvents();
            foreach (var itemName in ItemNames)
            {
                Text(model, itemName).Value = (string)data.ItemData[itemName].FeatureData.Rows[0][itemName];
            }
            model.ResumeEvents();
        }

        model.Validate();
        return model;
    }

    #endregion

    public override void ReadConfiguration()
    {
        ExecuteReadWriteFunction(() => DeviceScript.ClearDeviceModel(ReadNode), FeatureSet.DeviceInfo.DeviceModel);
        ExecuteReadWriteFunction(() => DeviceScript.ClearDeviceLabel(ReadNode), FeatureSet.DeviceInfo.DeviceLabel);
        ExecuteReadWriteFunction(() => DeviceScript.ClearOrderCode(ReadNode), FeatureSet.DeviceInfo.OrderCode);
        ExecuteReadWriteFunction(() => DeviceScript.ClearLedReferenceBinCode(ReadNode), FeatureSet.DeviceInfo.LedReferenceBinCode);
        ExecuteReadWriteFunction(() => DeviceScript.ClearLedColorCode(ReadNode), FeatureSet.DeviceInfo.LedColorCode);
        ExecuteReadWriteFunction(() => DeviceScript.ClearLedBinCode(ReadNode), FeatureSet.DeviceInfo.LedBinCode);
    }

    public override void WriteConfiguration()
    {
        ExecuteReadWriteFunction(() => DeviceScript.SetDeviceModel(TypedModel.DeviceModel.Value, WriteNode), FeatureSet.DeviceInfo.DeviceModel);
        ExecuteReadWriteFunction(() => DeviceScript.SetDeviceLabel(TypedModel.DeviceLabel.Value, WriteNode), FeatureSet.DeviceInfo.DeviceLabel);
        // The default order code says that none is known, so there is none to write.
        if (TypedModel.OrderCode.Value != DeviceInfoViewModelDefaults.OrderCode)
        {
            ExecuteReadWriteFunction(() => DeviceScript.SetOrderCode(TypedModel.OrderCode.Value, WriteNode), FeatureSet.DeviceInfo.OrderCode);
        }
        ExecuteReadWriteFunction(() => DeviceScript.SetLedReferenceBin(TypedModel.LedRefBinCode.Value, WriteNode), FeatureSet.DeviceInfo.LedReferenceBinCode);
        ExecuteReadWriteFunction(() => DeviceScript.SetLedColor(TypedModel.LedColorCode.Value, WriteNode), FeatureSet.DeviceInfo.LedColorCode);
        ExecuteReadWriteFunction(() => DeviceScript.SetLedBin(TypedModel.LedBinCode.Value, WriteNode), FeatureSet.DeviceInfo.LedBinCode);
    }

    /// <summary>
    /// Copies a text read from the device into the temporary model.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        if (ItemNames.Contains(featureName))
        {
            Text(TempModel, featureName).Value = Script.GetData(featureName).Rows[0].Field<string>(featureName);
        }
    }
}
