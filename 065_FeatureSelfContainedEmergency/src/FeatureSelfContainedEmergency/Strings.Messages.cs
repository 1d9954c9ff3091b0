namespace FeatureSelfContainedEmergency
{
    /// <summary>
    /// The message under a scrambled resource name.
    /// </summary>
    internal partial class Strings
    {
        internal static string cf => ResourceManager.GetString(nameof(cf), resourceCulture);
    }
}
