/*
 * Picks the LumiStep defaults object for a device type name: names in the fixed list get the XiLp
 * defaults, and any other name, including null, gets the general defaults.
 */
using System.Linq;
using FeatureLumiStep;
using FeatureLumiStep.LumiStepDefaults;

internal static class DeviceDefaultsResolver
{
    private static readonly string[] _xiLpDevices =
    {
        "Gonzales",
        "Sierra",
        "Pikes Peak",
        "Denali",
        "El Cap",
        "Mt BYU",
        "Meteora",
        "Rainier",
        "Casper",
        "Bear",
        "HuLK",
        "BulkBytes"
    };

    internal static ILumiStepDeviceSpecificDefaults ResolveDefaults(string typeName)
    {
        if (IsXiLpDevice(typeName))
        {
            return new LumiStepXiLpDefaults();
        }

        return GetDefaultDefaults();
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "gonzales" or "El Cap " gets the general defaults.
    /// </summary>
    private static bool IsXiLpDevice(string typeName) { return _xiLpDevices.Contains(typeName); }
    private static LumiStepDefaults GetDefaultDefaults() { return new LumiStepDefaults(); }
}
