using System.Windows;
using FeatureGenerics.ViewModel;

namespace FeatureDynadimmer
{
    /// <summary>
    /// Class with the strings of all View parameters
    /// </summary>
    public static class DynadimParameters
    {
        //MainData
        public static string ScheduleTime { get { return Properties.StringsDynadimmer.ScheduleTime; } }
        public static string ScheduleLevel { get { return Properties.StringsDynadimmer.ScheduleLevel; } }
        public static string ScheduleFade { get { return Properties.StringsDynadimmer.ScheduleFade; } }
        public static string TimeBased { get { return Properties.StringsDynadimmer.TimeBased; } }
        public static string MinDimLevel { get { return Properties.StringsDynadimmer.MinDimLevel; } }
        public static string MidnightOffset { get { return Properties.StringsDynadimmer.MidnightOffset; } }
        public static string Schedule { get { return Properties.StringsDynadimmer.Schedule; } }
        //FeatureAssignment
        public static string Override { get { return Properties.StringsDynadimmer.Override; } }
        public static string Scene { get { return Properties.StringsDynadimmer.Scene; } }
    }
}
