using System;

/// <summary>
/// Names and values this assembly shares between its view models, converters and lookups.
/// </summary>
internal static class Constants
{
    /// <summary>
    /// Joins a device name and its version into one lookup key.
    /// </summary>
    internal const string Divider = "_";

    /// <summary>
    /// Added to a time of day before it is parsed; none, so the time is read in the current
    /// culture.
    /// </summary>
    internal const string DateDefaultCulture = "";

    internal const bool TrueValue = true;
    internal const bool FalseValue = false;

    /// <summary>
    /// The date a schedule's times are placed on: the first day there is.
    /// </summary>
    internal static readonly int SchedulerDateTimeMinYear = DateTime.MinValue.Year;
    internal static readonly int SchedulerDateTimeMinMonth = DateTime.MinValue.Month;
    internal static readonly int SchedulerDateTimeMinMinutes = DateTime.MinValue.Minute;
    internal static readonly int SchedulerDateTimeMinSeconds = DateTime.MinValue.Second;

    /// <summary>
    /// Type names for the messages about a view model of the wrong type.
    /// </summary>
    internal const string ViewModel = "ViewModel";
    internal const string MasterViewModel = "MasterViewModel";
    internal const string OccupancyDaylightViewModel = "OccupancyDaylightViewModel";
    internal const string FieldTaskTuningViewModel = "FieldTaskTuningViewModel";

    internal static class Delimiter
    {
        internal const string Comma = ", ";
    }

    internal static class ActiLume
    {
        /// <summary>
        /// The parameter keys of an ActiLume scene and its groups.
        /// </summary>
        internal static class ActiLumeSceneViewModelDataKeys
        {
            internal const string GROUP_DATA = "GROUP_DATA";
            internal const string INVALID_VIEWMODEL = "The view model is not an ActiLume scene view model.";
        }

        internal static class ActiLumeSceneGroupDataKeys
        {
            internal const string LUMINAIRE_GROUP = "LUMINAIRE_GROUP";
            internal const string ENABLE_DAYLIGHT = "ENABLE_DAYLIGHT";
            internal const string OVERRIDE_DAYLIGHT = "OVERRIDE_DAYLIGHT";
            internal const string DIM_LEVEL = "DIM_LEVEL";
        }
    }
}
