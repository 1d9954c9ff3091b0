/*
 * NTC-on-LED-set keys come from v.dq: an enable plus identifiers, with LongName and ShortName both
 * passing 2181.
 */
namespace Utility
{
    public class NtcOnLedSetFeatures : IFeatures
    {
        public string Enabled { get { return v.dq(9432); } }
        public string FeatureId { get { return v.dq(2185); } }
        public string LongName { get { return v.dq(2181); } }
        public string ShortName { get { return v.dq(2181); } }
    }
}
