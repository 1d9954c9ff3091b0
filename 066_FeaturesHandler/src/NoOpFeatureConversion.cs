/*
 * Acts as the fallback converter: it accepts any target version and leaves the data unchanged.
 */
using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;

internal class NoOpFeatureConversion : IFeatureConversion
{
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        return true;
    }

    /// <summary>
    /// The version number is left as it is, so the data keeps its original version.
    /// </summary>
    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
    }
}
