/*
 * Gives the constant keys of the minimum adjustable light output group. Besides the string keys it
 * exposes AloMinValueMax, a fixed integer limit of 3, alongside the AloMinValue key.
 */
namespace Utility
{
    public class AdjustableLightOutputMinFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "ALOM"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "ALOMT_EN"; } }
        public string ShortName { get { return "ALOMT"; } }
        public string AloMinValue { get { return "VAL"; } }
        // The minimum may not exceed the highest ALO level.
        public int AloMinValueMax { get { return 3; } }
    }
}
