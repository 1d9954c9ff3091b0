/*
 * Exposes the localized text string as the key that names the Lanralin parameter.
 */
using static FeatureLanralin.Strings;

namespace FeatureLanralin
{
    public static class LanralinParameters
    {
        public static string LanralinValue => LocalizedText;
    }
}
