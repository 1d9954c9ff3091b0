/*
 * End-of-life indication keys come from v.dq. FeatureId and ShortName share 3045, while LongName
 * uses 3065.
 */
namespace Utility
{
    public class EndOfLifeIndicationFeatures : IFeatures
    {
        public string Enabled { get { return v.dq(9432); } }
        public string Value { get { return v.dq(9379); } }
        public string FeatureId { get { return v.dq(3045); } }
        public string LongName { get { return v.dq(3065); } }
        public string ShortName { get { return v.dq(3045); } }
    }
}
