/*
 * SR bridge load specification keys come from v.dq, plus a script id. ScriptId is a const whose
 * value, through nameof, is its own name, so callers copy it at compile time, and renaming it
 * changes the string.
 */
namespace Utility
{
    public class SrBridgeLoadSpecificationFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(4746); } }
        public string LongName { get { return v.dq(4752); } }
        public string ShortName { get { return v.dq(4784); } }
        public string Values { get { return v.dq(9407); } }
        /// <summary>
        /// PowerLimit passes 4427 and MinimumLampDetectionDimLevel passes 4416, each with its own
        /// number.
        /// </summary>
        public string PowerLimit { get { return v.dq(4427); } }
        public string MinimumLampDetectionDimLevel { get { return v.dq(4416); } }

        /// <summary>
        /// The script id the device's feature description names.
        /// </summary>
        public const string ScriptId = nameof(ScriptId);
    }
}
