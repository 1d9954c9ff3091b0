namespace Utility
{
    /// <summary>
    /// This class holds the keys for the OWP feature.
    /// </summary>
    public class OwpFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(5221); } }
        public string LongName { get { return v.dq(5241); } }
        public string ShortName { get { return v.dq(5221); } }
        public string Enabled { get { return v.dq(9432); } }
        /// <summary>
        /// EnabledFeatures is separate from the shared Enabled key.
        /// </summary>
        public string EnabledFeatures { get { return v.dq(10270); } }
        /// <summary>
        /// Password is only a key name here, not a stored secret.
        /// </summary>
        public string Password { get { return v.dq(10993); } }
    }
}
