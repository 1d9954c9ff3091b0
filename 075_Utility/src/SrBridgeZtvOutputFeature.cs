/*
 * Names one feature's settings as strings, each read through v.dq with a fixed number. ScriptId is
 * the exception: it is the literal text "ScriptId" from nameof. LongName and ShortName share one
 * number.
 */
namespace Utility {
    public class SrBridgeZtvOutputFeature : IFeatures {
        public string FeatureId =>
                v.dq(4503);
        public string LongName =>
                v.dq(2083);
        public string ShortName =>
                v.dq(2083);
        public string Values =>
                v.dq(9407);
        public string ZtvCurveSelection =>
                v.dq(12979);
        public string UserSpecifiedCurves =>
                v.dq(12609);
        public string DimLevel =>
                v.dq(9067);
        public string OutputVoltage =>
                v.dq(4517);
        /// <summary>
        /// The script id the device's feature description names.
        /// </summary>
        public string ScriptId => nameof(ScriptId);
    }
}
