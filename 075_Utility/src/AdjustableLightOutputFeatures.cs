/*
 * Gives the constant keys of the adjustable light output group. ShortName returns FeatureId, which
 * returns the static key, so all three yield the same string.
 */
namespace Utility
{
    public class AdjustableLightOutputFeatures : IFeatures
    {
        public string Enabled { get { return "ENABLE"; } }
        public string Value { get { return "VAL"; } }
        public static string FeatureIdValue { get { return "ALOD"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "ALODT"; } }
        public string ShortName { get { return FeatureId; } }
    }
}
