/*
 * Motor control keys come from v.dq. LongName and ShortName share 3168, and Values uses the common
 * 9407.
 */
namespace Utility
{
    public class MotorControlFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(2109); } }
        public string LongName { get { return v.dq(3168); } }
        public string ShortName { get { return v.dq(3168); } }
        public string Values { get { return v.dq(9407); } }
    }
}
