/*
 * Gives the names of motor controller diagnostics. LongName and ShortName both pass 3168.
 */
namespace Utility {
    public class DiagnosticsMotorController : IFeatures {
        public string FeatureId => v.dq(3163);

        public string LongName => v.dq(3168);

        public string ShortName => v.dq(3168);

        public string Values => v.dq(9407);
    }
}
