/*
 * Keys for occupancy sharing and group light behaviour come from v.dq, alongside the common Values
 * key 9407.
 */
namespace Utility
{
    public class OsGlbFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(5520); } }
        public string LongName { get { return v.dq(5557); } }
        public string ShortName { get { return v.dq(5228); } }
        public string Values { get { return v.dq(9407); } }
        public string OccupancySharingEnabled { get { return v.dq(12934); } }
        public string GroupLightBehavior { get { return v.dq(12974); } }
    }
}
