/*
 * Routes conversion requests to a per-feature converter. The ActiLume wireless feature gets its
 * own converter, and every other feature id gets a converter that does nothing. A new converter
 * instance is made on each call.
 */
using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using static Utility.FeatureSet;

internal static class FeatureConversionFactory
{
    internal static bool IsConversionPossible(FeatureData data, int targetVersion)
    {
        var service = GetConversionService(data.FeatureId);
        return service.ConversionPossible(data, targetVersion);
    }

    internal static void ConvertFeatureData(FeatureData data, int targetVersion, List<string> warnings, bool returnOnEqualVersion = true)
    {
        // By default, data already at the target version skips conversion. Passing false lets the
        // converter run anyway.
        if (returnOnEqualVersion && data.FeatureVersion == targetVersion)
            return;

        var service = GetConversionService(data.FeatureId);
        service.ConvertData(data, targetVersion, warnings);
    }

    private static IFeatureConversion GetConversionService(string featureId)
    {
        return featureId == ActiLumeWirelessMode.FeatureId
            ? (IFeatureConversion) new ActiLumeWirelessConversion()
            : (IFeatureConversion) new NoOpFeatureConversion();
    }
}
