/*
 * Gives the names of the fourth LED diagnostics subset. LongName and ShortName both pass 3516.
 */
namespace Utility {
    public class DiagnosticsLedSubset4 : IFeatures {
        public string FeatureId => v.dq(3498);

        public string LongName => v.dq(3516);

        public string ShortName => v.dq(3516);

        public string Values => v.dq(9407);
    }
}
