namespace Utility {
    /// <summary>
    /// Enabled shares its v.dq number with StepDimmingFeature.Enabled.
    /// </summary>
    public class TouchAndDimFeatures : IFeatures {
        public string FeatureId =>
                v.dq(4136);
        public string LongName =>
                v.dq(4132);
        public string ShortName =>
                v.dq(4132);
        public string BrownOutLevel =>
                v.dq(11913);
        public string IgnoreToggleLimits =>
                v.dq(11224);
        public string Enabled =>
                v.dq(9432);
        /// <summary>
        /// The first feature version with the ignore toggle limits option.
        /// </summary>
        public int TouchAndDimVersionWithIgnoreToggleLimits => 2;
    }
}
