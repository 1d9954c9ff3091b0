/*
 * Three identifying keys come from v.dq, each with a distinct number and each recomputed on every
 * read.
 */
namespace Utility
{
    public class FttOsdh : IFeatures
    {
        public string FeatureId { get { return v.dq(2637); } }
        public string LongName { get { return v.dq(2629); } }
        public string ShortName { get { return v.dq(2573); } }
    }
}
