using System.Collections.Generic;
using DeviceLayerInterface;
using Utility;

internal static partial class DeviceFeatureLoader
{
    // separator of the list parameters
    private const char Comma = ',';

    // entries of the MtpIndoor AvailableNtcs list
    private const string Ntc1 = "Ntc1";
    private const string Ntc2 = "Ntc2";
    private const string Ntc3 = "Ntc3";
    private const string Ntc4 = "Ntc4";
    private const string Ntc5 = "Ntc5";

    /// <summary>
    /// Populate Clo feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateClipLowOutput(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.Clo.FeatureId))
        {
            var cloFeatureParameters = features[FeatureSet.Clo.FeatureId];

            if (cloFeatureParameters.ContainsKey(CLO_CLIP_INTERVAL))
                deviceProperties.BurninHoursClipInterval = int.Parse(cloFeatureParameters[CLO_CLIP_INTERVAL]);
            if (cloFeatureParameters.ContainsKey(CLO_MAX_POWER_LEVEL))
                deviceProperties.MaxPowerLevel = int.Parse(cloFeatureParameters[CLO_MAX_POWER_LEVEL]);
        }
    }
}
