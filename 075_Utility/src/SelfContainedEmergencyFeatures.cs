/*
 * Names the settings of one feature as strings, each computed afresh on every read from v.dq with
 * a fixed number. LongName and ShortName give the same value, and Values uses the same number as
 * Values in SrBridgeZtvOutputFeature and StepDimmingFeature.
 */
namespace Utility {
    public class SelfContainedEmergencyFeatures : IFeatures {
        public string FeatureId =>
                v.dq(4150);
        public string LongName =>
                v.dq(3424);
        public string ShortName =>
                v.dq(3424);
        public string Values =>
                v.dq(9407);
        public string EmOutputPowerPct =>
                v.dq(4319);
        public string EmRegion =>
                v.dq(4334);
        public string EmDurationTestAcceptTime =>
                v.dq(4325);
        public string EmSelfTestMode =>
                v.dq(4236);
        public string EmFunctionTestInterval =>
                v.dq(4253);
        public string EmDurationTestInterval =>
                v.dq(4262);
        public string EmBatteryCapacity =>
                v.dq(12789);
        public string EmBatteryType =>
                v.dq(12699);
    }
}
