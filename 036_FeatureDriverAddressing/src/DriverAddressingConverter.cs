/*
 * Converts saved driver addressing data between feature versions 1 and 2, which differ only in the
 * Personality item. ConversionPossible should be asked first: it rejects versions outside 1 to 2
 * and a downgrade that would lose a personality above 1. ConvertData then edits the passed
 * FeatureData in place, either raising the version and adding a default personality or lowering it
 * and removing the personality.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using System.Collections.Generic;
using System.Data;
using Utility;

internal class DriverAddressingConverter : IFeatureConversion
{
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // Going from version 2 down to 1 drops the personality, so this is only possible while it
        // holds no more than the default value of 1; any higher value would be lost. Data saved
        // for a device without personality has none to lose.
        if (data.FeatureVersion == 2 && targetVersion == 1 && data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
        {
            // An empty personality table throws here rather than returning false.
            FeatureItemData data2 = data.ItemData[FeatureSet.DriverAddressing.Personality];
            byte personality = (byte) data2.FeatureData.Rows[0][FeatureSet.DriverAddressing.Personality];
            if (personality > 1)
            {
                return false;
            }
        }
        // This range check runs after the personality test, so version 3 data or a target of 0
        // returns false whatever the personality holds.
        return data.FeatureVersion >= 1 && data.FeatureVersion <= 2 && targetVersion >= 1 && targetVersion <= 2;
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // Equal versions fall through both branches and leave the data untouched.
        if (data.FeatureVersion < targetVersion)
        {
            this.ConvertDataToHigherVersion(data, targetVersion);
        }
        else if (data.FeatureVersion > targetVersion)
        {
            this.ConvertDataToLowerVersion(data, targetVersion);
        }
    }

    private void ConvertDataToHigherVersion(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == 1 && targetVersion >= 2)
        {
            this.XfromDownUp(data);
        }
    }

    private void ConvertDataToLowerVersion(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == 2 && targetVersion < 2)
        {
            this.XtoDownUp(data);
        }
    }

    private void XfromDownUp(FeatureData data)
    {
        data.FeatureVersion = 2;
        // An existing personality item is kept. Otherwise a one-row table holding the default 1 is
        // added, the same value ConversionPossible allows to be dropped again.
        if (!data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
        {
            DataTable table = new DataTable(FeatureSet.DriverAddressing.Personality);
            table.Columns.Add(FeatureSet.DriverAddressing.Personality, typeof(byte));
            table.Rows.Add(new object[] { 1 });
            FeatureItemData data2 = new FeatureItemData {
                ItemName = FeatureSet.DriverAddressing.Personality,
                FeatureData = table
            };
            data.ItemData.Add(data2.ItemName, data2);
        }
    }

    private void XtoDownUp(FeatureData data)
    {
        // Data already lacking a personality only has its version set to 1.
        data.FeatureVersion = 1;
        if (data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
        {
            data.ItemData.Remove(FeatureSet.DriverAddressing.Personality);
        }
    }
}
