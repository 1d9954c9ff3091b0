/*
 * Gives the names of the dwell time feature, and a nested set of script ids that holds one
 * constant.
 */
namespace Utility {
    public class DwellTimeFeatures : IFeatures {
        public string FeatureId => v.dq(15085);

        public string LongName => v.dq(2896);

        public string ShortName => v.dq(2896);

        public string Active => v.dq(12663);

        public string Values => v.dq(9407);

        public string Enabled => v.dq(9432);

        /// <summary>
        /// Script ids the device's feature description names.
        /// </summary>
        public static class Script {
            /// <summary>
            /// nameof gives the text MainScript. Because the value is a const, C# compiles it into
            /// each caller, so changing it means rebuilding those callers.
            /// </summary>
            public const string MainScript = nameof(MainScript);
        }
    }
}
