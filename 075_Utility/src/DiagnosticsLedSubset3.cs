/*
 * Gives the names of the third LED diagnostics subset. LongName and ShortName both pass 3459.
 */
namespace Utility {
    public class DiagnosticsLedSubset3 : IFeatures {
        public string FeatureId => v.dq(3577);

        public string LongName => v.dq(3459);

        public string ShortName => v.dq(3459);

        public string Values => v.dq(9407);
    }
}
