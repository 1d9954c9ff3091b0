/*
 * Gives the names of the second LED diagnostics subset. LongName and ShortName both pass 3538.
 */
namespace Utility {
    public class DiagnosticsLedSubset2 : IFeatures {
        public string FeatureId => v.dq(3528);

        public string LongName => v.dq(3538);

        public string ShortName => v.dq(3538);

        public string Values => v.dq(9407);
    }
}
