/*
 * Every getter passes its own fixed number to v.dq on each read, and nothing is cached or stored
 * between calls.
 */
namespace Utility
{
    public class EmergencyFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(3424); } }
        public string EmergencyLevel { get { return v.dq(8590); } }
        public string EmergencyEnabled { get { return v.dq(8620); } }
        public string EmergencyDimmingEnabled { get { return v.dq(8262); } }
        public string EmergencyLevelInArcPower { get { return v.dq(3011); } }
        /// <summary>
        /// LongName and ShortName both pass 3050, so they ask v.dq for the same thing.
        /// </summary>
        public string LongName { get { return v.dq(3050); } }
        public string ShortName { get { return v.dq(3050); } }
    }
}
