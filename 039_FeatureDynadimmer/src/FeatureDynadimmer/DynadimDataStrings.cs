using Utility;

namespace FeatureDynadimmer
{
    /// <summary>
    /// Column names of the scripts' tables, each the key the data handlers read that value under,
    /// and the range of the midnight line.
    /// </summary>
    internal static class DynadimDataStrings
    {
        /// <summary>
        /// The scene table's columns hold, in order, what AddScenes writes: fade, dim level,
        /// hour, minute and whether the scenes were read as valid.
        /// </summary>
        internal static string Column_Number => FeatureSet.Dynadim.Scenes_FadeTime;
        internal static string Column_DimLevel => FeatureSet.Dynadim.Scenes_DimLevel;
        internal static string Column_TimeInMinutes => FeatureSet.Dynadim.Scenes_Hrs;
        internal static string Column_FadeInSeconds => FeatureSet.Dynadim.Scenes_Min;
        internal static string Column_IsConfigurationValid => FeatureSet.Dynadim.Scenes_IsValid;

        internal static string Column_NumberOfScenes => FeatureSet.Dynadim.NumberOfScenes;
        internal static string Column_MinDimLevel => FeatureSet.Dynadim.MinDimLevel;
        internal static string Column_MidnightLine => FeatureSet.Dynadim.MidnightLine;

        internal const int MinimumMidnightLine = 0;
        internal const int MaximumMidnightLine = 143;
        internal static string PropertiesMidnightLine => MinimumMidnightLine + "-" + MaximumMidnightLine;
    }
}
