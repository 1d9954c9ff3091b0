namespace FeatureClo
{
    /// <summary>
    /// Texts of the CLO scripts and schedules, from the same resource as <see cref="Strings"/>.
    /// </summary>
    internal static class FeatureCloStrings
    {
        internal static string Script_the_time => Strings.ResourceManager.GetString(nameof(Script_the_time), Strings.Culture);

        internal static string Script_the_dimLevel => Strings.ResourceManager.GetString(nameof(Script_the_dimLevel), Strings.Culture);

        internal static string Schedule => Strings.ResourceManager.GetString(nameof(Schedule), Strings.Culture);
    }
}
