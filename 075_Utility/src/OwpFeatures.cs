/*
 * OWP keys come from v.dq together with a catalogue of the functions the OWP can protect.
 * EnabledFeatures and Password sit next to the enable key. Each protected function is a property
 * that builds a new ProtectedFeature around v.dq, called with that function's own number. The
 * numbers run from 16301 to 16329, one per function. Because ProtectedFeature's constructor is
 * internal, code outside this assembly can only obtain instances through these properties, and it
 * reads each function's id from FeatureId.
 */
namespace Utility
{
    public class OwpFeatures : IFeatures
    {
        /// <summary>
        /// FeatureId and ShortName share 5221.
        /// </summary>
        public string FeatureId { get { return v.dq(5221); } }
        public string LongName { get { return v.dq(5241); } }
        public string ShortName { get { return v.dq(5221); } }
        public string Enabled { get { return v.dq(9432); } }
        public string EnabledFeatures { get { return v.dq(10270); } }
        public string Password { get { return v.dq(10993); } }

        /// <summary>
        /// The functions of a device whose writes the OWP can protect, each known by its id.
        /// </summary>
        public class ProtectedFeature
        {
            /// <summary>
            /// The constructor is internal, so outside this assembly instances come only from the
            /// properties below. The id is stored as given, with no check for null or empty.
            /// </summary>
            internal ProtectedFeature(string featureId)
            {
                FeatureId = featureId;
            }

            /// <summary>
            /// The property is get-only and set once in the constructor, so an instance's id never
            /// changes after creation.
            /// </summary>
            public string FeatureId { get; }
        }

        /// <summary>
        /// Each read creates a fresh object, so two reads of BiLevel give different references.
        /// ProtectedFeature does not override Equals, so compare FeatureId rather than the objects.
        /// </summary>
        public ProtectedFeature BiLevel { get { return new ProtectedFeature(v.dq(16301)); } }
        public ProtectedFeature CircadianStart { get { return new ProtectedFeature(v.dq(16302)); } }
        public ProtectedFeature SwitchedOutletControl { get { return new ProtectedFeature(v.dq(16303)); } }
        public ProtectedFeature DigitalDim { get { return new ProtectedFeature(v.dq(16304)); } }
        public ProtectedFeature Tunable { get { return new ProtectedFeature(v.dq(16305)); } }
        public ProtectedFeature ConstantLightOutput { get { return new ProtectedFeature(v.dq(16306)); } }
        public ProtectedFeature DaylightHarvesting { get { return new ProtectedFeature(v.dq(16307)); } }
        public ProtectedFeature DynamicSpectrum { get { return new ProtectedFeature(v.dq(16308)); } }
        public ProtectedFeature SinkColor { get { return new ProtectedFeature(v.dq(16309)); } }
        public ProtectedFeature SinkCCT { get { return new ProtectedFeature(v.dq(16310)); } }
        public ProtectedFeature Consumption { get { return new ProtectedFeature(v.dq(16311)); } }
        public ProtectedFeature FadeTime { get { return new ProtectedFeature(v.dq(16312)); } }
        public ProtectedFeature Failsafe { get { return new ProtectedFeature(v.dq(16313)); } }
        public ProtectedFeature EmergencyLighting { get { return new ProtectedFeature(v.dq(16314)); } }
        public ProtectedFeature OccupancySensor { get { return new ProtectedFeature(v.dq(16315)); } }
        public ProtectedFeature ForcedOffDelay { get { return new ProtectedFeature(v.dq(16316)); } }
        public ProtectedFeature OverrideTimers { get { return new ProtectedFeature(v.dq(16317)); } }
        public ProtectedFeature DemandResponse { get { return new ProtectedFeature(v.dq(16318)); } }
        public ProtectedFeature ColorFaderDecoupling { get { return new ProtectedFeature(v.dq(16319)); } }
        public ProtectedFeature NoiseReduction { get { return new ProtectedFeature(v.dq(16320)); } }
        public ProtectedFeature FlickerSuppression { get { return new ProtectedFeature(v.dq(16321)); } }
        public ProtectedFeature CircadianColorAlgorithm { get { return new ProtectedFeature(v.dq(16322)); } }
        public ProtectedFeature AutoSimulationPlane { get { return new ProtectedFeature(v.dq(16323)); } }
        public ProtectedFeature ReducedCircadianOutput { get { return new ProtectedFeature(v.dq(16324)); } }
        public ProtectedFeature AdvancedSimulation { get { return new ProtectedFeature(v.dq(16325)); } }
        public ProtectedFeature TaskTuningSupport { get { return new ProtectedFeature(v.dq(16326)); } }
        public ProtectedFeature TwoPointsCalibration { get { return new ProtectedFeature(v.dq(16327)); } }
        public ProtectedFeature SelectableDimmingMethod { get { return new ProtectedFeature(v.dq(16328)); } }
        /// <summary>
        /// This is the last of 29 consecutive numbers. Keep each property on its own number,
        /// because two properties sharing one would give two names for a single id.
        /// </summary>
        public ProtectedFeature DynamicSpectrumMapping { get { return new ProtectedFeature(v.dq(16329)); } }
    }
}
