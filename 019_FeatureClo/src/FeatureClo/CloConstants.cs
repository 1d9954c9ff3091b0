namespace FeatureClo
{
    /// <summary>
    /// Script ids a device's feature description gives for the CLO scripts.
    /// </summary>
    internal static class CloConstants
    {
        internal const string CloWriteShadowScript = "Clo";
    }

    internal static class CloLiteConstants
    {
        internal const string CloLiteWriteShadowScript = "CloLite";
    }

    internal static class CloHidConstants
    {
        internal const string CLOhidWriteSHadowScript = "CloHid";
    }

    /// <summary>
    /// How the schedule graph joins the scenes: version 0 of the feature holds each level until the
    /// next scene, later versions draw a line between them.
    /// </summary>
    public enum CloScheduleGraphLine
    {
        Step = 0,
        Linear = 1
    }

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
