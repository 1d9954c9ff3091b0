namespace FeatureActiveCooling.Properties
{
    /// <summary>
    /// Identifiers of the active cooling parameters.
    /// </summary>
    internal static class Tag
    {
        internal static string Beta => nameof(Beta);

        internal static string R => nameof(R);

        internal static string ScheduleTag => nameof(ScheduleTag);

        internal static string TempValues => nameof(TempValues);

        internal static string MinTemp => nameof(MinTemp);

        internal static string Start => nameof(Start);

        internal static string Max => nameof(Max);
    }
}
