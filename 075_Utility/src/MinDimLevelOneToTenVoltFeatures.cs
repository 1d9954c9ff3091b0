/*
 * Keys for this minimum dim level variant come from v.dq, covering curve selection, a dim-to-off
 * pair and fade times.
 */
namespace Utility
{
    public class MinDimLevelOneToTenVoltFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(2061); } }
        public string Enabled { get { return v.dq(9432); } }
        /// <summary>
        /// MinDimLevel here is a setting key passing 9345, while this class's FeatureId is 2061.
        /// </summary>
        public string MinDimLevel { get { return v.dq(9345); } }
        public string CurveSelection { get { return v.dq(10960); } }
        public string DimToOffValues { get { return v.dq(12596); } }
        public string EnabledDimToOff { get { return v.dq(2067); } }
        public string FadeOnTime { get { return v.dq(11349); } }
        public string FadeOffTime { get { return v.dq(11284); } }
        /// <summary>
        /// LongName and ShortName share 2083.
        /// </summary>
        public string LongName { get { return v.dq(2083); } }
        public string ShortName { get { return v.dq(2083); } }
    }
}
