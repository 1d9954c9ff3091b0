/*
 * Gives the names of the coded light feature. The static FeatureIdValue backs FeatureId, and
 * LongName and ShortName both pass 1148.
 */
namespace Utility {
    public class CodedLightFeatures : IFeatures {
        public static string FeatureIdValue => v.dq(1127);

        public string FeatureId => FeatureIdValue;

        public string LongName => v.dq(1148);

        public string ShortName => v.dq(1148);

        public string Enabled => v.dq(9432);
    }
}
