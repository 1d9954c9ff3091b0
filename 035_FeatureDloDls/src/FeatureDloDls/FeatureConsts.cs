namespace FeatureDloDls
{
    /// <summary>
    /// Names the plug-in is known by: its device script and its string resources.
    /// </summary>
    internal static class FeatureConsts
    {
        internal const string FeatureScriptName = "DloDlsScript";

        internal const string LightScheduleStrings = "FeatureDloDls.Strings";
    }
}
