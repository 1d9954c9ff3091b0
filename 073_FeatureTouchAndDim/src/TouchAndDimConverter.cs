using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Utility;

/// <summary>
/// This class implements the conversion API of this feature
/// </summary>
class TouchAndDimConverter : IFeatureConversion
{
    /// <summary>
    /// Returns if a conversion is possible from the data supplied to another version.
    /// </summary>
    /// <param name="data">Data to convert</param>
    /// <param name="targetVersion">Target version of the data</param>
    /// <returns></returns>
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        //Currently only supports up conversion
        //if staying on the same version then nothing is needed
        return data.FeatureVersion <= targetVersion;
    }

    /// <summary>
    /// Executes the actual conversion of data, it is assumed that this method is only called if ConversionPossible is able to handle the requested conversion.
    /// </summary>
    /// <param name="data">Data source</param>
    /// <param name="targetVersion">Target version</param>
    /// <param name="warnings">List of strings to write warnings to.</param>
    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // So to get up to version 3 with step by step updates
        Convert(data, targetVersion);
    }

    /// <summary>
    /// Call the update methods that are needed to get the data to the correct version by executing them in strict order.
    /// 
    /// version 2: add ignore toggle limits option
    /// version 3: add enabled setting
    /// </summary>
    /// <param name="data"></param>
    /// <param name="targetVersion"></param>
    private static void Convert(FeatureData data, int targetVersion)
    {
        // The checks run in this order on purpose: V1ToV2 sets the version to 2, so the next check
        // can then take the same data on to 3 in a single call.
        if (data.FeatureVersion == 1 && targetVersion > 1)
        {
            V1ToV2(data);
        }

        // A target of 2 stops here, so version 1 data asked for version 2 gets only the
        // ignore-toggle-limits item.
        if (data.FeatureVersion == 2 && targetVersion > 2)
        {
            V2ToV3(data);
        }
    }

    /// <summary>
    /// Version 3 of the TouchAndDim feature adds the enabled setting.
    /// </summary>
    /// <param name="data">Data to convert.</param>
    private static void V2ToV3(FeatureData data)
    {
        // The version is set before the item is added; a duplicate item name makes the dictionary
        // Add throw after the version has already changed.
        data.FeatureVersion = 3;

        FeatureItemData tData = new FeatureItemData();
        DataTable tDataTable = new DataTable();
        
        tDataTable.Columns.Add(FeatureSet.TouchAndDim.Enabled, typeof(bool));
        // Data from before version 3 had no enabled setting, so it is treated as enabled.
        tDataTable.Rows.Add(true);
        
        tData.ItemName = FeatureSet.TouchAndDim.Enabled;
        tData.FeatureData = tDataTable;

        // The item is keyed by its own name, and Add throws if that key is already present.
        data.ItemData.Add(tData.ItemName, tData);
    }

    /// <summary>
    /// Version 2 of the TouchAndDim feature adds the ability to leave the not touch/dim values alone on the device.
    /// </summary>
    /// <param name="data">Data to convert</param>
    private static void V1ToV2(FeatureData data)
    {
        data.FeatureVersion = 2;

        FeatureItemData tData = new FeatureItemData();
        DataTable tDataTable = new DataTable();

        // Add ignore toggle limits
        tDataTable.Columns.Add(FeatureSet.TouchAndDim.IgnoreToggleLimits, typeof(bool));
        // False keeps the version 1 behaviour, so the toggle limits are still written to the
        // device.
        tDataTable.Rows.Add(false);

        tData.ItemName = FeatureSet.TouchAndDim.IgnoreToggleLimits;
        tData.FeatureData = tDataTable;

        data.ItemData.Add(tData.ItemName, tData);
    }
}
