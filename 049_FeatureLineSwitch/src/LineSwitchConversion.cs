/*
 * Converts stored line-switch feature data in place between versions 1 and 4. It does this by
 * adding or removing entries in ItemData and by setting FeatureVersion one step at a time.
 * ConversionPossible accepts a conversion only when both the source and the target lie in 1..4,
 * and ConvertData then picks the upgrade or the downgrade path. Each path is a chain of ifs in
 * which every step reads the version the previous step wrote. Because of this, several steps can
 * run in one call.
 */
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Utility;

class LineSwitchConversion : IFeatureConversion
{
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // For example, 2 to 4 is allowed, while 5 to 4 or 2 to 0 gives false.
        if(data.FeatureVersion >= 1 && data.FeatureVersion <= 4)
        {
            return targetVersion >= 1 && targetVersion <= 4;
        }

        return false;
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // Equal versions also take the upgrade path. For versions 1 to 3 this leaves the data
        // unchanged, and at version 4 it can still add missing level-two items.
        if(data.FeatureVersion <= targetVersion)
        {
            UpgradeData(data, targetVersion);
        }
        else if(data.FeatureVersion > targetVersion)
        {
            DowngradeData(data, targetVersion);
        }
    }

    private void UpgradeData(FeatureData data, int targetVersion)
    {
        // Tracing 1 to 4: Version1To2 sets the version to 2, so the next if runs, and so on up to
        // 4. The final check then finds the level-two items already present. With target 2, the
        // chain stops after the first step.
        if (data.FeatureVersion == 1 && targetVersion > 1)
        {
            Version1To2(data);
        }

        if (data.FeatureVersion == 2 && targetVersion > 2)
        {
            Version2To3(data);
        }

        if (data.FeatureVersion == 3 && targetVersion > 3)
        {
            Version3To4(data);
        }

        // This check runs whatever the target is, so data already marked as version 4 gets the
        // level-two items if they are absent.
        if (data.FeatureVersion == 4)
        {
            EnsureLevelTwoItems(data);
        }
    }

    private void DowngradeData(FeatureData data, int targetVersion)
    {
        // Each version is checked before the one below it so that 4 -> 3 -> 2 -> 1 completes in a
        // single call.
        if (data.FeatureVersion == 4 && targetVersion < 4)
        {
            Version4To3(data);
        }

        if (data.FeatureVersion == 3 && targetVersion < 3)
        {
            Version3To2(data);
        }

        if (data.FeatureVersion == 2 && targetVersion < 2)
        {
            Version2To1(data);
        }
    }

    /// <summary>
    /// Sets the version and then adds three tables. Each has one column and one row named after its
    /// item: enabled holds false, while delay time and value each hold 0.
    /// </summary>
    private static void Version3To4(FeatureData data)
    {
        data.FeatureVersion = 4;

        FeatureItemData levelTwoEnabled = new FeatureItemData();
        levelTwoEnabled.ItemName = FeatureSet.LineSwitch.LevelTwoEnabled;
        levelTwoEnabled.FeatureData = new DataTable(FeatureSet.LineSwitch.LevelTwoEnabled);
        levelTwoEnabled.FeatureData.Columns.Add(FeatureSet.LineSwitch.LevelTwoEnabled, typeof(bool));
        levelTwoEnabled.FeatureData.Rows.Add(false);
        data.ItemData.Add(levelTwoEnabled.ItemName, levelTwoEnabled);

        FeatureItemData levelTwoDelayTime = new FeatureItemData
        {
            ItemName = FeatureSet.LineSwitch.LevelTwoDelayTime,
            FeatureData = new DataTable(FeatureSet.LineSwitch.LevelTwoDelayTime)
        };
        levelTwoDelayTime.FeatureData.Columns.Add(FeatureSet.LineSwitch.LevelTwoDelayTime, typeof(int));
        levelTwoDelayTime.FeatureData.Rows.Add(0);
        data.ItemData.Add(levelTwoDelayTime.ItemName, levelTwoDelayTime);

        FeatureItemData levelTwoValues = new FeatureItemData();
        levelTwoValues.ItemName = FeatureSet.LineSwitch.LevelTwoValue;
        levelTwoValues.FeatureData = new DataTable(FeatureSet.LineSwitch.LevelTwoValue);
        levelTwoValues.FeatureData.Columns.Add(FeatureSet.LineSwitch.LevelTwoValue, typeof(int));
        levelTwoValues.FeatureData.Rows.Add(0);
        data.ItemData.Add(levelTwoValues.ItemName, levelTwoValues);
    }

    /// <summary>
    /// Drops the three level-two items that Version3To4 adds.
    /// </summary>
    private static void Version4To3(FeatureData data)
    {
        data.FeatureVersion = 3;
        data.ItemData.Remove(FeatureSet.LineSwitch.LevelTwoEnabled);
        data.ItemData.Remove(FeatureSet.LineSwitch.LevelTwoDelayTime);
        data.ItemData.Remove(FeatureSet.LineSwitch.LevelTwoValue);
    }

    /// <summary>
    /// Only the LevelTwoEnabled key is tested, and its presence is taken to mean all three
    /// level-two items exist.
    /// </summary>
    private static void EnsureLevelTwoItems(FeatureData data)
    {
        if (!data.ItemData.ContainsKey(FeatureSet.LineSwitch.LevelTwoEnabled))
        {
            // Version3To4 also writes version 4 again, which leaves it unchanged here.
            Version3To4(data);
        }
    }

    /// <summary>
    /// Adds a FadeValues table with one row of three int columns: fade-on time, switch-off delay
    /// and fade-off time, all set to 0.
    /// </summary>
    private static void Version1To2(FeatureData data)
    {
        data.FeatureVersion = 2;

        DataTable tbl = new DataTable(FeatureSet.LineSwitch.FadeValues);
        tbl.Columns.Add(FeatureSet.LineSwitch.FadeOnTime, typeof(int));
        tbl.Columns.Add(FeatureSet.LineSwitch.SwitchOffDelayTime, typeof(int));
        tbl.Columns.Add(FeatureSet.LineSwitch.FadeOffTime, typeof(int));
        tbl.Rows.Add(new object[] { 0, 0, 0 });

        FeatureItemData fadeValues = new FeatureItemData();
        fadeValues.ItemName = FeatureSet.LineSwitch.FadeValues;
        fadeValues.FeatureData = tbl;

        data.ItemData.Add(fadeValues.ItemName, fadeValues);
    }

    /// <summary>
    /// Versions 2 and 3 hold the same items, so only the number changes.
    /// </summary>
    private static void Version2To3(FeatureData data)
    {
        data.FeatureVersion = 3;
    }

    private static void Version3To2(FeatureData data)
    {
        data.FeatureVersion = 2;
    }

    private static void Version2To1(FeatureData data)
    {
        // Removing FadeValues undoes what Version1To2 added.
        data.FeatureVersion = 1;
        data.ItemData.Remove(FeatureSet.LineSwitch.FadeValues);
    }
}
