using System.Text;

namespace FeatureDynadimmer.Properties
{
    internal class StringsDynadimmer
    {
        internal static string ScheduleTime { get { return FeatureDynadimmerResx.ResourceManager.GetString("ScheduleTime"); } }
        internal static string ScheduleLevel { get { return FeatureDynadimmerResx.ResourceManager.GetString("ScheduleLevel"); } }
        internal static string ScheduleFade { get { return FeatureDynadimmerResx.ResourceManager.GetString("ScheduleFade"); } }
        internal static string TimeBased { get { return FeatureDynadimmerResx.ResourceManager.GetString("TimeBased"); } }
        internal static string MinDimLevel { get { return FeatureDynadimmerResx.ResourceManager.GetString("MinDimLevel"); } }
        internal static string MidnightOffset { get { return FeatureDynadimmerResx.ResourceManager.GetString("MidnightOffset"); } }
        internal static string Schedule { get { return FeatureDynadimmerResx.ResourceManager.GetString("Schedule"); } }
        internal static string Override { get { return FeatureDynadimmerResx.ResourceManager.GetString("Override"); } }
        internal static string Scene { get { return FeatureDynadimmerResx.ResourceManager.GetString("Scene"); } }
        internal static string Validator_first_entry_not_on_hour { get { return FeatureDynadimmerResx.ResourceManager.GetString("Validator_first_entry_not_on_hour"); } }
    }
}
