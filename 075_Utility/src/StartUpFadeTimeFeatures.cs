/*
 * Start-up fade time keys come from v.dq: one level key, plus FeatureId, LongName and ShortName
 * with three distinct numbers.
 */
namespace Utility
{
    public class StartUpFadeTimeFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(4807); } }
        public string StartUpFadeTimeLevel { get { return v.dq(12270); } }
        public string LongName { get { return v.dq(4823); } }
        public string ShortName { get { return v.dq(4863); } }
    }
}
