/*
 * Gives the names of the emergency diagnostics feature. LongName and ShortName both pass 3424.
 */
namespace Utility {
    public class DiagnosticsEmergency : IFeatures {
        public string FeatureId => v.dq(3421);

        public string LongName => v.dq(3424);

        public string ShortName => v.dq(3424);

        public string Values => v.dq(9407);
    }
}
