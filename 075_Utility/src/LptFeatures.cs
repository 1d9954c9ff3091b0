/*
 * LPT keys come from v.dq. TestId passes 13921 as FccFeatures does, and Values passes 9407 as many
 * other classes do.
 */
namespace Utility
{
    public class LptFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(2462); } }
        public string LongName { get { return v.dq(2470); } }
        /// <summary>
        /// ShortName uses 2124, unlike FeatureId's 2462.
        /// </summary>
        public string ShortName { get { return v.dq(2124); } }
        public string Values { get { return v.dq(9407); } }
        public string ExecutionState { get { return v.dq(2112); } }
        public string TestResult { get { return v.dq(2129); } }
        public string TestId { get { return v.dq(13921); } }
    }
}
