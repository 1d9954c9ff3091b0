/*
 * Migrates ActiLume wireless feature data between versions 1 and 2 by rebuilding its
 * general-values table in place. ConvertData compares the data's version with the target and picks
 * one step: upgrading adds a retention time column set to zero, and downgrading drops it. Each
 * step replaces the version number and the whole general-values item in the data's item
 * collection. ConversionPossible accepts every pair of data and version.
 */
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using static Utility.FeatureSet;

internal class ActiLumeWirelessConversion : IFeatureConversion
{
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        return true;
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // Only one step runs per call, and upgrading is handled only from version 1. For example,
        // data at version 1 with target 3 ends at version 2.
        if (data.FeatureVersion < targetVersion)
        {
            switch (data.FeatureVersion)
            {
                case 1:
                    Convert1To2(data);
                    break;
            }
        }
        else if (data.FeatureVersion > targetVersion)
        {
            switch (data.FeatureVersion)
            {
                case 2:
                    // This branch is reached only when the version exceeds the target, so for
                    // version 2 this test always holds.
                    if (targetVersion < 2)
                        Convert2To1(data);
                    break;
            }
        }
    }

    private static void Convert1To2(FeatureData data)
    {
        #region Convert1To2
        DataTable table;
        FeatureItemData generalValues;

        // The version is set before the table is read. An exception further down leaves the data
        // marked as version 2 while it still holds the old table.
        data.FeatureVersion = 2;

        #region GeneralValues from 1:
        //         -generalValues converted to their own table inkl. retention time
        table = new DataTable(ActiLumeWirelessMode.GeneralValues);
        // Rows.Add below fills columns by position, so this column order must match the order of
        // its arguments.
        table.Columns.Add(ActiLumeWirelessMode.HoldTimer, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.ProlongTimer, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.ProlongTimeBackgroundLevel, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.LightStatusOnPowerUp, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.CalibratedSetpoint, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.RetentionTime, typeof(int));

        var values = data.ItemData[ActiLumeWirelessMode.GeneralValues];
        // Only the first row is carried over. An empty table makes this index throw, and
        // Field<int> throws on a DBNull cell.
        var oldRow = values.FeatureData.Rows[0];
        table.Rows.Add(
            oldRow.Field<int>(ActiLumeWirelessMode.HoldTimer),
            oldRow.Field<int>(ActiLumeWirelessMode.ProlongTimer),
            oldRow.Field<int>(ActiLumeWirelessMode.ProlongTimeBackgroundLevel),
            oldRow.Field<int>(ActiLumeWirelessMode.LightStatusOnPowerUp),
            oldRow.Field<int>(ActiLumeWirelessMode.CalibratedSetpoint),
            0);

        generalValues = new FeatureItemData { ItemName = ActiLumeWirelessMode.GeneralValues, FeatureData = table };

        // The old entry is removed first so that Add finds the key free.
        data.ItemData.Remove(ActiLumeWirelessMode.GeneralValues);
        data.ItemData.Add(generalValues.ItemName, generalValues);
        #endregion
        #endregion
    }

    private static void Convert2To1(FeatureData data)
    {
        #region Convert2To1
        DataTable table;
        FeatureItemData generalValues;

        data.FeatureVersion = 1;

        #region generalValues from 2:
        //         -generalValues converted to their own table wo retention time
        table = new DataTable(ActiLumeWirelessMode.GeneralValues);
        table.Columns.Add(ActiLumeWirelessMode.HoldTimer, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.ProlongTimer, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.ProlongTimeBackgroundLevel, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.LightStatusOnPowerUp, typeof(int));
        table.Columns.Add(ActiLumeWirelessMode.CalibratedSetpoint, typeof(int));

        var values = data.ItemData[ActiLumeWirelessMode.GeneralValues];
        // The retention time column is never read, so its value is lost on downgrade.
        var oldRow = values.FeatureData.Rows[0];
        table.Rows.Add(
            oldRow.Field<int>(ActiLumeWirelessMode.HoldTimer),
            oldRow.Field<int>(ActiLumeWirelessMode.ProlongTimer),
            oldRow.Field<int>(ActiLumeWirelessMode.ProlongTimeBackgroundLevel),
            oldRow.Field<int>(ActiLumeWirelessMode.LightStatusOnPowerUp),
            oldRow.Field<int>(ActiLumeWirelessMode.CalibratedSetpoint));

        generalValues = new FeatureItemData { ItemName = ActiLumeWirelessMode.GeneralValues, FeatureData = table };

        data.ItemData.Remove(ActiLumeWirelessMode.GeneralValues);
        data.ItemData.Add(generalValues.ItemName, generalValues);
        #endregion
        #endregion
    }
}
