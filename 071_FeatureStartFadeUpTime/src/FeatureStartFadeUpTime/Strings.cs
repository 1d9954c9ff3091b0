using System.Resources;

namespace FeatureStartFadeUpTime
{
    /// <summary>
    /// Texts of the start-up fade time feature, from its resource.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("FeatureStartFadeUpTime.Strings", typeof(Strings).Assembly);

        internal static string LocalizedText => ResourceManager.GetString(nameof(LocalizedText));
    }
}
