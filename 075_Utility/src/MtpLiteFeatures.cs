/*
 * MTP lite keys come from v.dq. LongName and ShortName pass the same numbers as the indoor and
 * outdoor MTP classes; only FeatureId differs.
 */
namespace Utility
{
    public class MtpLiteFeatures : IFeatures
    {
        public string Enabled { get { return v.dq(9432); } }
        public string FeatureId { get { return v.dq(2289); } }
        public string LongName { get { return v.dq(2246); } }
        public string ShortName { get { return v.dq(2272); } }
    }
}
