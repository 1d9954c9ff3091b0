/*
 * Moves burn-in settings between the view model, file feature data made of small tables, and the
 * device script. On load, SetFeatureData first checks that all five items are present. It then
 * copies the enabled flag, the level and time, and their two default flags into a clone of the
 * model, as the two flags allow. On save, GetFeatureData builds one single-row table per item from
 * the current model. Device reads start with the enabled flag, and only an enabled reply leads to
 * requests for the four configuration values, whose replies fill the temporary model.
 */
using System.Data;
using System.Linq;
using FeatureBurnIn;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Feature data handler for BurnIn
/// </summary>
internal class BurnInDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="viewModel">View model of Feature</param>
    public BurnInDataHandler(BurnInViewModel viewModel)
        : base(viewModel, FeatureSet.BurnIn)
    {
    }

    /// <summary>
    /// Typed view of the base Model; the cast throws InvalidCastException if Model holds any other
    /// type.
    /// </summary>
    private BurnInViewModelData BurnInModel
    {
        get { return (BurnInViewModelData)Model; }
    }

    /// <summary>
    /// Typed view of TempModel, the model that device replies in HandleFeatureDataReceived write
    /// into, kept apart from Model.
    /// </summary>
    private BurnInViewModelData BurnInTempModel
    {
        get { return (BurnInViewModelData)TempModel; }
    }

    /// <summary>
    /// Checks if feature data is valid for saving it
    /// </summary>
    /// <returns>
    /// True if feature data is valid for saving, otherwise false
    /// </returns>
    public bool IsDataValidForSaving()
    {
        // Saving depends only on the model's own validity flag, the same flag GetFeatureData
        // checks before building its tables.
        return Model.IsValid;
    }

    /// <summary>
    /// Sets feature data to feature view model.
    /// </summary>
    /// <param name="data">Feature data.</param>
    /// <param name="allowLoadingEnabled">Parameter allows to load enabled flag of feature or setting default for it depending on feature type.</param>
    /// <param name="allowLoadingConfiguration">Parameter allows to load configuration of feature.</param>
    /// <returns>
    /// Returns newly created feature view model with set new values. 
    /// Returns null if data is not complete.
    /// </returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // All five items must be present even when the flags skip some of them, so an incomplete
        // file is rejected before any value is read; the error is raised and null returned.
        if (!ContainsAllDataItems(data))
        {
            var errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            InvokeErrorMessage(errorMessage);
            return null;
        }

        // Works on a clone so Model itself is not changed here; anything the flags skip keeps the
        // value the clone took from Model.
        var temp = (BurnInViewModelData)Model.Clone();
        FeatureItemData itemData;

        //BurnInEnabled
        if (allowLoadingEnabled)
        {
            itemData = data.ItemData[FeatureSet.BurnIn.BurnInEnabled];
            // Each item is a table whose first row holds the value in a column named after the
            // item; the cast throws if that cell is not a bool.
            temp.FeatureEnabled = (bool)itemData.FeatureData.Rows[0][FeatureSet.BurnIn.BurnInEnabled];
        }

        if (allowLoadingConfiguration)
        {
            //BurnInLevel
            itemData = data.ItemData[FeatureSet.BurnIn.BurnInLevel];
            temp.BurnInLevel.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.BurnIn.BurnInLevel];
            //DefaultBurnInLevel
            itemData = data.ItemData[FeatureSet.BurnIn.DefaultBurnInLevel];
            temp.DefaultLevel.Value = (bool)itemData.FeatureData.Rows[0][FeatureSet.BurnIn.DefaultBurnInLevel];

            //BurnInTime
            itemData = data.ItemData[FeatureSet.BurnIn.BurnInTime];
            temp.BurnInTime.Value = (int)itemData.FeatureData.Rows[0][FeatureSet.BurnIn.BurnInTime];
            //DefaultBurnInTime
            itemData = data.ItemData[FeatureSet.BurnIn.DefaultBurnInTime];
            temp.DefaultTime.Value = (bool)itemData.FeatureData.Rows[0][FeatureSet.BurnIn.DefaultBurnInTime];

            // Validation runs only after configuration values are loaded; loading the enabled flag
            // alone does not re-validate.
            temp.Validate();
        }

        return temp;
    }

    /// <summary>
    /// Get feature data for saving.
    /// </summary>
    /// <param name="allowSaving">Flag that controls creation of data for different type of manufacturing (flash/file).</param>
    /// <returns>
    /// Returns current feature data. 
    /// Returns null if data is not complete.
    /// </returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // Created before the validity check, so an invalid model still returns a FeatureData, just
        // one with no items, after the error is raised.
        var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        if (!Model.IsValid)
        {
            var errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            InvokeErrorMessage(errorMessage);
            return featureData;
        }

        // Each item becomes a table named after the item, with one typed column of the same name
        // and one row, the layout SetFeatureData reads back through Rows[0].
        var dtBurnInLevel = new DataTable(FeatureSet.BurnIn.BurnInLevel);
        dtBurnInLevel.Columns.Add(FeatureSet.BurnIn.BurnInLevel, typeof(int));
        dtBurnInLevel.Rows.Add(BurnInModel.BurnInLevel.Value);
        var fidBurnInLevel = new FeatureItemData
        {
            ItemName = FeatureSet.BurnIn.BurnInLevel,
            FeatureData = dtBurnInLevel
        };
        featureData.ItemData.Add(fidBurnInLevel.ItemName, fidBurnInLevel);

        var dtDefaultBurnInLevel = new DataTable(FeatureSet.BurnIn.DefaultBurnInLevel);
        dtDefaultBurnInLevel.Columns.Add(FeatureSet.BurnIn.DefaultBurnInLevel, typeof(bool));
        dtDefaultBurnInLevel.Rows.Add(BurnInModel.DefaultLevel.Value);
        var fidDefaultBurnInLevel = new FeatureItemData
        {
            ItemName = FeatureSet.BurnIn.DefaultBurnInLevel,
            FeatureData = dtDefaultBurnInLevel
        };
        featureData.ItemData.Add(fidDefaultBurnInLevel.ItemName, fidDefaultBurnInLevel);

        var dtBurnInTime = new DataTable(FeatureSet.BurnIn.BurnInTime);
        dtBurnInTime.Columns.Add(FeatureSet.BurnIn.BurnInTime, typeof(int));
        dtBurnInTime.Rows.Add(BurnInModel.BurnInTime.Value);
        var fidBurnInTime = new FeatureItemData
        {
            ItemName = FeatureSet.BurnIn.BurnInTime,
            FeatureData = dtBurnInTime
        };
        featureData.ItemData.Add(fidBurnInTime.ItemName, fidBurnInTime);

        var dtDefaultBurnInTime = new DataTable(FeatureSet.BurnIn.DefaultBurnInTime);
        dtDefaultBurnInTime.Columns.Add(FeatureSet.BurnIn.DefaultBurnInTime, typeof(bool));
        dtDefaultBurnInTime.Rows.Add(BurnInModel.DefaultTime.Value);
        var fidDefaultBurnInTime = new FeatureItemData
        {
            ItemName = FeatureSet.BurnIn.DefaultBurnInTime,
            FeatureData = dtDefaultBurnInTime
        };
        featureData.ItemData.Add(fidDefaultBurnInTime.ItemName, fidDefaultBurnInTime);

        // The enabled flag is added last, but items are looked up by name, so their order in
        // ItemData does not affect loading.
        var dtEnabled = new DataTable(FeatureSet.BurnIn.BurnInEnabled);
        dtEnabled.Columns.Add(FeatureSet.BurnIn.BurnInEnabled, typeof(bool));
        dtEnabled.Rows.Add(BurnInModel.FeatureEnabled);
        var fidEnabled = new FeatureItemData
        {
            ItemName = FeatureSet.BurnIn.BurnInEnabled,
            FeatureData = dtEnabled
        };
        featureData.ItemData.Add(fidEnabled.ItemName, fidEnabled);

        return featureData;
    }

    public override void ReadConfiguration()
    {
        // Only the enabled flag is requested here; its reply reaches HandleFeatureDataReceived,
        // which asks for the remaining values when the feature is enabled.
        ExecuteReadWriteFunction(
            () => ((BurnInFeatureScript)Script).RequestReadBurnInEnabled(ReadNode),
            FeatureSet.BurnIn.BurnInEnabled);
    }

    public override void WriteEnabled()
    {
        ExecuteReadWriteFunction(
            () => ((BurnInFeatureScript)Script).RequestSetBurnInEnabled(BurnInModel.FeatureEnabled, WriteNode),
            FeatureSet.BurnIn.BurnInEnabled);
    }

    public override void WriteConfiguration()
    {
        // Each setting gets exactly one write: the default flag when it is set, otherwise the
        // explicit value. With DefaultLevel true and BurnInLevel 5, only the default request is
        // sent and the 5 is not written.
        if (BurnInModel.DefaultLevel.Value)
        {
            ExecuteReadWriteFunction(
                () => ((BurnInFeatureScript)Script).RequestSetDefaultBurnInLevel(BurnInModel.DefaultLevel.Value, WriteNode),
                FeatureSet.BurnIn.DefaultBurnInLevel);
        }
        else
        {
            ExecuteReadWriteFunction(
                () => ((BurnInFeatureScript)Script).RequestSetBurnInLevel(BurnInModel.BurnInLevel.Value, WriteNode),
                FeatureSet.BurnIn.BurnInLevel);
        }
        if (BurnInModel.DefaultTime.Value)
        {
            ExecuteReadWriteFunction(
                () => ((BurnInFeatureScript)Script).RequestSetDefaultBurnInTime(BurnInModel.DefaultTime.Value, WriteNode),
                FeatureSet.BurnIn.DefaultBurnInTime);
        }
        else
        {
            ExecuteReadWriteFunction(
                () => ((BurnInFeatureScript)Script).RequestSetBurnInTime(BurnInModel.BurnInTime.Value, WriteNode),
                FeatureSet.BurnIn.BurnInTime);
        }
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // featureName picks both which data is fetched and which field of the temporary model is
        // updated; a name matching none of the five items changes nothing.
        var data = Script.GetData(featureName);

        if (featureName == FeatureSet.BurnIn.BurnInEnabled)
        {
            BurnInTempModel.FeatureEnabled = (bool)data.Rows[0][FeatureSet.BurnIn.BurnInEnabled];
            if (BurnInTempModel.FeatureEnabled)
            {
                // Configuration is requested only when the device reports the feature enabled;
                // when it is disabled, the temporary model keeps its earlier level, time and
                // default flags.
                ReadConfigurationValues();
            }
        }
        else if (featureName == FeatureSet.BurnIn.BurnInLevel)
        {
            BurnInTempModel.BurnInLevel.Value = (int)data.Rows[0][FeatureSet.BurnIn.BurnInLevel];
        }
        else if (featureName == FeatureSet.BurnIn.BurnInTime)
        {
            BurnInTempModel.BurnInTime.Value = (int)data.Rows[0][FeatureSet.BurnIn.BurnInTime];
        }
        else if (featureName == FeatureSet.BurnIn.DefaultBurnInLevel)
        {
            BurnInTempModel.DefaultLevel.Value = (bool)data.Rows[0][FeatureSet.BurnIn.DefaultBurnInLevel];
        }
        else if (featureName == FeatureSet.BurnIn.DefaultBurnInTime)
        {
            BurnInTempModel.DefaultTime.Value = (bool)data.Rows[0][FeatureSet.BurnIn.DefaultBurnInTime];
        }
    }

    private void ReadConfigurationValues()
    {
        var script = (BurnInFeatureScript)Script;
        // Four requests, one per configuration item, each paired with an item name that
        // HandleFeatureDataReceived branches on when the reply arrives.
        ExecuteReadWriteFunction(
            () => script.RequestReadBurnInLevel(ReadNode),
            FeatureSet.BurnIn.BurnInLevel);
        ExecuteReadWriteFunction(
            () => script.RequestReadBurnInTime(ReadNode),
            FeatureSet.BurnIn.BurnInTime);
        ExecuteReadWriteFunction(
            () => script.RequestClearDefaultBurnInLevel(ReadNode),
            FeatureSet.BurnIn.DefaultBurnInLevel);
        ExecuteReadWriteFunction(
            () => script.RequestClearDefaultBurnInTime(ReadNode),
            FeatureSet.BurnIn.DefaultBurnInTime);
    }

    private static bool ContainsAllDataItems(FeatureData data)
    {
        // Order does not matter here; All returns false at the first missing key, so an empty
        // ItemData also fails the check.
        var expectedData = new []
        {
            FeatureSet.BurnIn.BurnInEnabled,
            FeatureSet.BurnIn.BurnInTime,
            FeatureSet.BurnIn.DefaultBurnInLevel,
            FeatureSet.BurnIn.DefaultBurnInTime,
            FeatureSet.BurnIn.BurnInLevel
        };
        return expectedData.All(data.ItemData.ContainsKey);
    }
}
