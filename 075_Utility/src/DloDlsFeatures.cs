/*
 * Gives the names of the DLO/DLS feature. Values, Override and Switching use the same numbers as
 * the other feature classes use for those getters.
 */
namespace Utility {
    public class DloDlsFeatures : IFeatures {
        public string FeatureId => v.dq(3074);

        public string LongName => v.dq(3104);

        public string ShortName => v.dq(3289);

        public string Values => v.dq(9407);

        public string Override => v.dq(12185);

        public string Switching => v.dq(12936);
    }
}
