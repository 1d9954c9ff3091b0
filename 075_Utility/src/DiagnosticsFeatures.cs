/*
 * Gives the id and the two names of the diagnostics feature, all three passing 12600.
 */
namespace Utility {
    public class DiagnosticsFeatures : IFeatures {
        public string FeatureId => v.dq(12600);

        public string LongName => v.dq(12600);

        public string ShortName => v.dq(12600);
    }
}
