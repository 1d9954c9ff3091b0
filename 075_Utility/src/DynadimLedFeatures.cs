/*
 * Gives the same scene settings as DynadimFeatures and passes the same number for each of them,
 * and for LongName and ShortName. It has its own id, 2938, and has no Enabled or NumberOfScenes
 * getter.
 */
namespace Utility {
    public class DynadimLedFeatures : IFeatures {
        public string FeatureId => v.dq(2938);

        public string MinDimLevel => v.dq(9345);

        public string Scenes => v.dq(9463);

        public string MidnightLine => v.dq(9267);

        public string TimeBased => v.dq(9256);

        public string Override => v.dq(12185);

        public string LongName => v.dq(2925);

        public string ShortName => v.dq(2925);

        public string LightLevel => v.dq(11673);
    }
}
