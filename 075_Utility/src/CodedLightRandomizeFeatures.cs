/*
 * Gives the names of the coded light randomize feature. LongName and ShortName both pass 693, and
 * Enabled passes 9432.
 */
namespace Utility {
    public class CodedLightRandomizeFeatures : IFeatures {
        public string FeatureId => v.dq(673);

        public string LongName => v.dq(693);

        public string ShortName => v.dq(693);

        public string Enabled => v.dq(9432);
    }
}
