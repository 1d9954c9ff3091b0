using System.Collections.Generic;
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Utility;

/// <summary>
/// Converts saved tunable-CCT data between version 1 (10 curve records) and version 2 (30 curve
/// records); the default values and the number of curves stay as they are.
/// </summary>
class CurveConverter : IFeatureConversion
{
    private const int NUMBER_MAX_CURVES_V1 = 10;
    private const int NUMBER_MAX_CURVES_V2 = 30;

    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        return IsKnownVersion(data.FeatureVersion) && IsKnownVersion(targetVersion);
    }

    /// <summary>
    /// Records past the target version's count are dropped; missing records repeat the first one,
    /// as the view model fills its own list of curves.
    /// </summary>
    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        DataTable curves = data.ItemData[FeatureSet.CctMultiChannel.CurveRecords].FeatureData;
        int numberOfCurves = targetVersion == 1 ? NUMBER_MAX_CURVES_V1 : NUMBER_MAX_CURVES_V2;

        while (curves.Rows.Count > numberOfCurves)
        {
            curves.Rows.RemoveAt(curves.Rows.Count - 1);
        }

        while (curves.Rows.Count < numberOfCurves)
        {
            curves.Rows.Add(curves.Rows[0].ItemArray);
        }

        data.FeatureVersion = targetVersion;
    }

    private static bool IsKnownVersion(int version)
    {
        return version == 1 || version == 2;
    }
}
