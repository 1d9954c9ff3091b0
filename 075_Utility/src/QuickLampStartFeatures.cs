/*
 * Quick lamp start keys come from v.dq: one enable key, FeatureId 5142, and LongName and ShortName
 * sharing 5159.
 */
namespace Utility
{
    public class QuickLampStartFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(5142); } }
        public string QuickLampStartEnabled { get { return v.dq(8378); } }
        public string LongName { get { return v.dq(5159); } }
        public string ShortName { get { return v.dq(5159); } }
    }
}
