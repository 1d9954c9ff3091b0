/*
 * Converts saved MTP indoor feature data between versions 1 and 4 in place, one step at a time.
 * ConvertData picks upgrade or downgrade by comparing the data's version with the target. Each
 * step sets data.FeatureVersion first, so the next checks in the same method see the new version
 * and the chain stops at the target. Versions 1 and 2 differ only in number, version 3 adds a
 * FeatureEnabled column to the Values table, and version 4 adds a separate LED light engines item.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using Utility;

internal class MtpIndoorFeatureConverter : IFeatureConversion
{
    /// <summary>
    /// The stored and target versions must both lie in 1 to 4. Equal versions count as possible,
    /// and ConvertData then leaves the data unchanged.
    /// </summary>
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // Versions 1 to 4 can be converted into each other
        if (data.FeatureVersion >= 1 && data.FeatureVersion <= 4 && targetVersion >= 1)
        {
            return targetVersion <= 4;
        }

        return false;
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        if (data.FeatureVersion < targetVersion)
        {
            UpgradeFeatureVersion(data, targetVersion);
        }
        else if (data.FeatureVersion > targetVersion)
            DowngradeFeatureVersion(data, targetVersion);
    }

    /// <summary>
    /// Example: data at version 1 with target 3 runs the 1 to 2 step, then the 2 to 3 step, and
    /// stops because the 3 to 4 step needs a target above 3.
    /// </summary>
    private static void UpgradeFeatureVersion(FeatureData data, int targetVersion)
    {
        // Version 1 -> 2
        if (data.FeatureVersion == 1)
            UpgradeToVersion2(data);

        // Version 2 -> 3
        if (data.FeatureVersion == 2)
        {
            if (targetVersion > 2)
                UpgradeToVersion3(data);
        }

        // Version 3 -> 4
        if (data.FeatureVersion == 3)
        {
            if (targetVersion > 3)
                UpgradeToVersion4(data);
        }
    }

    /// <summary>
    /// Example: version 4 with target 2 removes the LED item, then the FeatureEnabled column, and
    /// stops because the 2 to 1 step needs a target below 2.
    /// </summary>
    private static void DowngradeFeatureVersion(FeatureData data, int targetVersion)
    {
        // Version 4 -> 3
        if (data.FeatureVersion == 4)
            DowngradeToVersion3(data);

        // Version 3 -> 2
        if (data.FeatureVersion == 3)
        {
            if (targetVersion < 3)
                DowngradeToVersion2(data);
        }

        // Version 2 -> 1
        if (data.FeatureVersion == 2)
        {
            if (targetVersion < 2)
                DowngradeToVersion1(data);
        }
    }

    // Upgrade from 1 to 2
    private static void UpgradeToVersion2(FeatureData data)
    {
        // This step changes only the version number.
        data.FeatureVersion = 2;
    }

    // Upgrade from 2 to 3
    private static void UpgradeToVersion3(FeatureData data)
    {
        data.FeatureVersion = 3;
        DataTable oldTable = data.ItemData[FeatureSet.MtpIndoor.Values].FeatureData;

        // Only the first row is carried over, and each value is unboxed as int, so it must be
        // stored as an int.
        int nsapiid = (int)oldTable.Rows[0][Constants.NsapiId];
        int locked = (int)oldTable.Rows[0][Constants.FeatureValID];
        int fp_state = (int)oldTable.Rows[0][Constants.CpbState]; ;
        int fp_mode = (int)oldTable.Rows[0][Constants.FPModeId];
        int battery = (int)oldTable.Rows[0][Constants.Battery];
        int dock = (int)oldTable.Rows[0][Constants.DockingStateId];

        // Rebuilds the table with the same six columns plus FeatureEnabled, defaulted to true,
        // and replaces the old table.
        DataTable newTable = new DataTable();
        newTable.Columns.Add(Constants.FeatureValID, typeof(int));
        newTable.Columns.Add(Constants.NsapiId, typeof(int));
        newTable.Columns.Add(Constants.CpbState, typeof(int));
        newTable.Columns.Add(Constants.FPModeId, typeof(int));
        newTable.Columns.Add(Constants.Battery, typeof(int));
        newTable.Columns.Add(Constants.DockingStateId, typeof(int));
        newTable.Columns.Add(Constants.FeatureEnabled, typeof(bool));
        newTable.Rows.Add(locked, nsapiid, fp_state, fp_mode, battery, dock, true);
        data.ItemData[FeatureSet.MtpIndoor.Values].FeatureData = newTable;
    }

    // Upgrade from 3 to 4
    private static void UpgradeToVersion4(FeatureData data)
    {
        data.FeatureVersion = 4;
        // Add LED Light Engines
        DataTable newTable = new DataTable(FeatureSet.MtpIndoor.LedLightEnginesEnabled);
        newTable.Columns.Add(FeatureSet.MtpIndoor.LedLightEnginesEnabled, typeof(bool));
        // The new item holds one row with engines disabled, so upgraded data loads with LED light
        // engines off.
        DataRow row = newTable.Rows.Add(new object[] { false });
        var featureItemData = new FeatureItemData()
        {
            ItemName = FeatureSet.MtpIndoor.LedLightEnginesEnabled,
            FeatureData = newTable
        };
        data.ItemData.Add(featureItemData.ItemName, featureItemData);
    }

    // Downgrade from 4 to 3
    private static void DowngradeToVersion3(FeatureData data)
    {
        data.FeatureVersion = 3;
        // Dropping the LED item is the only change made here besides the version number.
        data.ItemData.Remove(FeatureSet.MtpIndoor.LedLightEnginesEnabled);
    }

    // Downgrade from 3 to 2
    private static void DowngradeToVersion2(FeatureData data)
    {
        data.FeatureVersion = 2;

        DataTable oldTable = data.ItemData[FeatureSet.MtpIndoor.Values].FeatureData;
        // Removes, in place, the column that the version 3 upgrade added.
        oldTable.Columns.Remove(Constants.FeatureEnabled);
    }

    // Downgrade from 2 to 1
    private static void DowngradeToVersion1(FeatureData data)
    {
        data.FeatureVersion = 1;
    }
}
