/*
 * LumiStep keys come from v.dq: an enable, a dim period and level, and the scene, time-based,
 * midnight line and override keys.
 */
namespace Utility
{
    public class LumiStepFeatures : IFeatures
    {
        /// <summary>
        /// FeatureId, LongName and ShortName all pass 2158.
        /// </summary>
        public string FeatureId { get { return v.dq(2158); } }
        public string LongName { get { return v.dq(2158); } }
        public string ShortName { get { return v.dq(2158); } }
        public string Enabled { get { return v.dq(9432); } }
        public string DimPeriod { get { return v.dq(2149); } }
        /// <summary>
        /// DimLevel's 9067 is also the number MtpIndoorFeatures.DimLevel passes.
        /// </summary>
        public string DimLevel { get { return v.dq(9067); } }
        public string Scenes { get { return v.dq(11413); } }
        public string TimeBased { get { return v.dq(11440); } }
        public string MidnightLine { get { return v.dq(11078); } }
        public string Override { get { return v.dq(11113); } }
    }
}
