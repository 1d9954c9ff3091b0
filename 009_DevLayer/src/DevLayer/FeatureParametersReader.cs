using System.Collections.Generic;

namespace DevLayer
{
    public class FeatureParametersReader
    {
        /// <summary>
        /// Outer key is the feature name, inner dictionary maps parameter names to values; starts
        /// empty, never null.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> FeatureParameters { get; private set; } = new Dictionary<string, Dictionary<string, string>>();
        public Dictionary<string, string> DeviceParameters { get; private set; } = new Dictionary<string, string>();

        public static class Timings
        {
            /// <summary>How long a node is checked for presence before it counts as gone.</summary>
            public const int NodeValidationTimeoutMs = 1000;
        }
    }
}
