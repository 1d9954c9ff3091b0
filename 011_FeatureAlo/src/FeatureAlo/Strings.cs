using System.Resources;

namespace FeatureAlo
{
    /// <summary>
    /// Texts of the ALO feature, from its resource.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("FeatureAlo.Strings", typeof(Strings).Assembly);

        internal static string LocalizedText => ResourceManager.GetString(nameof(LocalizedText));
    }
}
