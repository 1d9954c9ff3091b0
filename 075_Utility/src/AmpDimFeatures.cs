/*
 * Holds two key classes that share the same four voltage and level key strings. The second class
 * omits the Enabled key and reports "AMP", the first class's id, as both its long and short name,
 * while its own id stays distinct.
 */
namespace Utility
{
    public class AmpDimFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "AMP"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string Enabled { get { return "ENABLE"; } }
        public string Values { get { return "VAL"; } }
        public string StopVoltage { get { return "VOLTLEVLSTOP"; } }
        public string StopLevel { get { return "LEVLVOLTSTOP"; } }
        public string StartVoltage { get { return "VOLTLEVLSTART"; } }
        public string StartLevel { get { return "LEVLVOLTSTART"; } }
        /// <summary>
        /// Both names fall back to the feature id, so changing FeatureIdValue renames the group as
        /// well.
        /// </summary>
        public string LongName { get { return FeatureId; } }
        public string ShortName { get { return FeatureId; } }
    }

    /// <summary>
    /// This class is not derived from AmpDimFeatures; the shared keys are copied literals, so
    /// editing one class leaves the other unchanged.
    /// </summary>
    public class AmpDimLedFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "AMPLED"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string Values { get { return "VAL"; } }
        public string StopVoltage { get { return "VOLTLEVLSTOP"; } }
        public string StopLevel { get { return "LEVLVOLTSTOP"; } }
        public string StartVoltage { get { return "VOLTLEVLSTART"; } }
        public string StartLevel { get { return "LEVLVOLTSTART"; } }
        public string LongName { get { return "AMP"; } }
        public string ShortName { get { return "AMP"; } }
    }
}
