/*
 * Names one feature's settings as strings read through v.dq with fixed numbers. LongName and
 * ShortName share a number, Enabled matches TouchAndDimFeatures.Enabled, and Values matches the
 * other classes' Values.
 */
namespace Utility {
    public class StepDimmingFeature : IFeatures {
        public string FeatureId =>
                v.dq(4535);
        public string LongName =>
                v.dq(4163);
        public string ShortName =>
                v.dq(4163);
        public string Enabled =>
                v.dq(9432);
        public string Values =>
                v.dq(9407);
        public string Mode =>
                v.dq(10301);
        public string BiLevelActiveDimLevel =>
                v.dq(4190);
        public string TriLevelLine1ActiveDimLevel =>
                v.dq(4192);
        public string TriLevelLine2ActiveDimLevel =>
                v.dq(4108);
    }
}
