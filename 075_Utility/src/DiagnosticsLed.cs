/*
 * Gives the names of the LED diagnostics feature. LongName and ShortName both pass 3343.
 */
namespace Utility {
    public class DiagnosticsLed : IFeatures {
        public string FeatureId => v.dq(3454);

        public string LongName => v.dq(3343);

        public string ShortName => v.dq(3343);

        public string Values => v.dq(9407);
    }
}
