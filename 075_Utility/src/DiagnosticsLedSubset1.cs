/*
 * Gives the names of the first LED diagnostics subset. LongName and ShortName both pass 3361.
 */
namespace Utility {
    public class DiagnosticsLedSubset1 : IFeatures {
        public string FeatureId => v.dq(3359);

        public string LongName => v.dq(3361);

        public string ShortName => v.dq(3361);

        public string Values => v.dq(9407);
    }
}
