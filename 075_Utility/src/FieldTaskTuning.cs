/*
 * Field task tuning keys come from v.dq. LongName and ShortName share 3007, while FeatureId uses
 * 2991.
 */
namespace Utility
{
    public class FieldTaskTuning : IFeatures
    {
        public string FeatureId { get { return v.dq(2991); } }
        public string LongName { get { return v.dq(3007); } }
        public string ShortName { get { return v.dq(3007); } }
        public string FieldTaskTuningValue { get { return v.dq(10339); } }
    }
}
