/*
 * Converts stored corridor feature data between schema versions by adding or removing items to
 * match the target version. ConversionPossible requires both versions to lie between
 * GetRangeValue(2) and GetRangeValue(4), and it rejects the move from GetRangeValue(2) to
 * GetRangeValue(3). ConvertData then picks StepUp or StepDown. Each transform rewrites
 * FeatureVersion, so later checks in the same step method see the new value.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using System.Collections.Generic;
using System.Data;
using static Utility.FeatureSet;

internal class CorridorFeatureConverter : IFeatureConversion
{
    /// <summary>
    /// An activation time of exactly 255 becomes Enabled false; any other value, such as 30,
    /// becomes true.
    /// </summary>
    private const int INFINITE_VALUE = 255;

    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == ConstantTable.GetRangeValue(2) && targetVersion == ConstantTable.GetRangeValue(3))
            return false;

        if (data.FeatureVersion < ConstantTable.GetRangeValue(2))
            return false;

        if (data.FeatureVersion > ConstantTable.GetRangeValue(4))
            return false;

        if (targetVersion < ConstantTable.GetRangeValue(2))
            return false;

        return targetVersion <= ConstantTable.GetRangeValue(4);
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        int version = data.FeatureVersion;

        // The body returns on its first pass, so StepUp runs at most once per call, and StepDown
        // is reached only when the version is not below the target.
        for (int i = version; i < targetVersion; i++)
        {
            StepUp(data, targetVersion);
            return;
        }

        if (data.FeatureVersion > targetVersion)
        {
            StepDown(data, targetVersion);
        }
    }

    private void StepUp(FeatureData data, int targetVersion)
    {
        // The checks read the live FeatureVersion in order, so one call can chain transforms: a
        // version equal to GetRangeValue(3) becomes GetRangeValue(0), and then TransformV3ToV4
        // also runs if the target exceeds GetRangeValue(0).
        if (data.FeatureVersion == ConstantTable.GetRangeValue(2) && targetVersion >= ConstantTable.GetRangeValue(0))
            TransformV0ToV1(data);

        if (data.FeatureVersion == ConstantTable.GetRangeValue(3) && targetVersion > ConstantTable.GetRangeValue(3))
            TransformV1ToV2(data);

        if (data.FeatureVersion == ConstantTable.GetRangeValue(0) && targetVersion > ConstantTable.GetRangeValue(0))
            TransformV3ToV4(data);
    }

    private void StepDown(FeatureData data, int targetVersion)
    {
        // After TransformV4ToV3 sets the version to GetRangeValue(0), the next check also drops
        // FadeDelayTime when the target is below that value.
        if (data.FeatureVersion == ConstantTable.GetRangeValue(4))
            TransformV4ToV3(data);

        if (data.FeatureVersion == ConstantTable.GetRangeValue(0) && targetVersion < ConstantTable.GetRangeValue(0))
            TransformV2ToV1(data);
    }

    private void TransformV0ToV1(FeatureData data)
    {
        data.FeatureVersion = ConstantTable.GetRangeValue(0);
    }

    private void TransformV1ToV2(FeatureData data)
    {
        data.FeatureVersion = ConstantTable.GetRangeValue(0);

        // The table, its column and the item key all share one name, which is the key
        // TransformV2ToV1 later removes; the single row defaults to 0.
        DataTable fadeDelayTimeTable = new DataTable(CorridorMode.FadeDelayTime);
        fadeDelayTimeTable.Columns.Add(CorridorMode.FadeDelayTime, typeof(int));
        fadeDelayTimeTable.Rows.Add(0);
        FeatureItemData fadeDelayTime = new FeatureItemData()
        {
            ItemName = CorridorMode.FadeDelayTime,
            FeatureData = fadeDelayTimeTable
        };
        data.ItemData.Add(fadeDelayTime.ItemName, fadeDelayTime);
    }

    private void TransformV2ToV1(FeatureData data)
    {
        data.FeatureVersion = ConstantTable.GetRangeValue(3);
        data.ItemData.Remove(CorridorMode.FadeDelayTime);
    }

    private void TransformV3ToV4(FeatureData data)
    {
        data.FeatureVersion = ConstantTable.GetRangeValue(4);

        FeatureItemData activationTimeItem = data.ItemData[CorridorMode.ActivationTime];
        // Reads only the first row, so the ActivationTime item needs at least one row holding a
        // boxed int, or the index or the cast throws.
        int activationTimeValue = (int)activationTimeItem.FeatureData.Rows[0][CorridorMode.ActivationTime];
        bool enabled = activationTimeValue != INFINITE_VALUE;

        DataTable enabledTable = new DataTable(CorridorMode.Enabled);
        enabledTable.Columns.Add(CorridorMode.Enabled, typeof(bool));
        enabledTable.Rows.Add(enabled);

        FeatureItemData enabledItem = new FeatureItemData()
        {
            ItemName = CorridorMode.Enabled,
            FeatureData = enabledTable
        };
        data.ItemData.Add(enabledItem.ItemName, enabledItem);
    }

    private void TransformV4ToV3(FeatureData data)
    {
        data.FeatureVersion = ConstantTable.GetRangeValue(0);
        data.ItemData.Remove(CorridorMode.Enabled);
    }
}
