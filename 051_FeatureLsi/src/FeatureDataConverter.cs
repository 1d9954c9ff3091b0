using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using Utility;

/// <summary>
/// Upgrades saved light sensor settings between feature versions.
/// </summary>
class FeatureDataConverter :  IFeatureConversion
{
    #region IFeatureConversion Methods

    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // Version 0 may also be upgraded to version 1, although ConvertData performs no step for
        // that case.
        if(data.FeatureVersion == 0)
        {
            if(targetVersion == 1)
            {
                return true;
            }
        }

        // It is possible to convert to version 2 regardless of original version,
        // as long as the original is no more than 2.
        if (data.FeatureVersion >= 0 && data.FeatureVersion <= 2 &&
            targetVersion == 2)
        {
            return true;
        }
        return false;
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {

        // Version 0 and 1 data, which hold the same percent tables, are rewritten for version 2;
        // other source versions pass through unchanged apart from what callers do.
        if (data.FeatureVersion < targetVersion)
        {
            if (data.FeatureVersion <= 1)
            {
                if (targetVersion > 1)
                {
                    ConvertTo2(data);
                }
            }
        }
    }

    private static void ConvertTo2(FeatureData data)
    {
        // It doesn't care which version it starts at, this is a generic conversion
        // tool.
        data.FeatureVersion = 2;

        FeatureItemData ItemHigh = data.ItemData[FeatureSet.Lsi.ActiveDimLevel];
        // Rescales percent to the 0–255 range, e.g. 50 * 2.55 = 127.5, which Convert.ToInt32
        // rounds to even, giving 128; 100 gives 255. The cast assumes the stored cell is a double.
        var valueHigh = Convert.ToInt32((double)ItemHigh.FeatureData.Rows[0][FeatureSet.Lsi.ActiveDimLevel] * 2.55);

        FeatureItemData ItemLow = data.ItemData[FeatureSet.Lsi.InactiveDimLevel];
        var valueLow = Convert.ToInt32((double)ItemLow.FeatureData.Rows[0][FeatureSet.Lsi.InactiveDimLevel] * 2.55);

        // Removed the items
        data.ItemData.Remove(FeatureSet.Lsi.ActiveDimLevel);
        // Both values are read before removal because the old tables are discarded here.
        data.ItemData.Remove(FeatureSet.Lsi.InactiveDimLevel);

        // load the new items.
        DataTable newLevelActiveData = new DataTable(FeatureSet.Lsi.ActiveDimLevel);
        // The new column is int, so the level is stored as a whole number rather than as the
        // percent double.
        newLevelActiveData.Columns.Add(FeatureSet.Lsi.ActiveDimLevel, typeof(int));
        newLevelActiveData.Rows.Add(valueHigh);
        FeatureItemData newLevelActive = new FeatureItemData();
        newLevelActive.ItemName = FeatureSet.Lsi.ActiveDimLevel;
        newLevelActive.FeatureData = newLevelActiveData;
        data.ItemData.Add(newLevelActive.ItemName, newLevelActive);

        DataTable newLevelInactiveData = new DataTable(FeatureSet.Lsi.InactiveDimLevel);
        newLevelInactiveData.Columns.Add(FeatureSet.Lsi.InactiveDimLevel, typeof(int));
        newLevelInactiveData.Rows.Add(valueLow);
        FeatureItemData newLevelInactive = new FeatureItemData();
        newLevelInactive.ItemName = FeatureSet.Lsi.InactiveDimLevel;
        newLevelInactive.FeatureData = newLevelInactiveData;
        data.ItemData.Add(newLevelInactive.ItemName, newLevelInactive);
    }
    #endregion IFeatureConversion Methods
}
