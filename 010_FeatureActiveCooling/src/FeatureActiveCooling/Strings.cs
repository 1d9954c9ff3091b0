using System.Resources;

namespace FeatureActiveCooling
{
    /// <summary>
    /// Texts of the active cooling feature and the id of its device script, from its resource.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("FeatureActiveCooling.Strings", typeof(Strings).Assembly);

        internal static string ScriptId_CapacityEstimation => ResourceManager.GetString(nameof(ScriptId_CapacityEstimation));

        internal static string ActiveCooling_BetaValueDescription => ResourceManager.GetString(nameof(ActiveCooling_BetaValueDescription));

        internal static string ActiveCooling_ResistanceValueDescription => ResourceManager.GetString(nameof(ActiveCooling_ResistanceValueDescription));

        internal static string Application_FanMinStatusMessage => ResourceManager.GetString(nameof(Application_FanMinStatusMessage));

        internal static string Application_FanStartStatusMessage => ResourceManager.GetString(nameof(Application_FanStartStatusMessage));

        internal static string Application_RTFanStartMaxLimitsMessage => ResourceManager.GetString(nameof(Application_RTFanStartMaxLimitsMessage));

        internal static string FanMinLevel => ResourceManager.GetString(nameof(FanMinLevel));

        internal static string FanStartLevel => ResourceManager.GetString(nameof(FanStartLevel));

        internal static string FanMaxLevel => ResourceManager.GetString(nameof(FanMaxLevel));

        internal static string RFanStartTemperature => ResourceManager.GetString(nameof(RFanStartTemperature));

        internal static string RFanMaxTemperature => ResourceManager.GetString(nameof(RFanMaxTemperature));
    }
}
