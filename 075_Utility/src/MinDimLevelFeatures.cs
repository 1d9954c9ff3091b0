/*
 * Minimum dim level keys come from v.dq on each read.
 */
namespace Utility
{
    public class MinDimLevelFeatures : IFeatures
    {
        /// <summary>
        /// FeatureId passes 9345, the number that LineSwitchFeatures and
        /// MinDimLevelOneToTenVoltFeatures pass for their MinDimLevel.
        /// </summary>
        public string FeatureId { get { return v.dq(9345); } }
        public string LongName { get { return v.dq(2163); } }
        public string ShortName { get { return v.dq(2163); } }
        public string Enabled { get { return v.dq(9432); } }
        public string Value { get { return v.dq(9379); } }
        public string PhysicalMinDimLevel { get { return v.dq(11128); } }
    }
}
