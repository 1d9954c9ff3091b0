/*
 * Line switch keys come from v.dq on each read. They fall into the enable switches, the Values key
 * with its two voltage levels, the fade times, and the level two delay and value.
 */
namespace Utility
{
    public class LineSwitchFeatures : IFeatures
    {
        public string Enabled { get { return v.dq(9432); } }
        public string LevelTwoEnabled { get { return v.dq(12552); } }
        /// <summary>
        /// MinDimLevel passes 9345, the number MinDimLevelFeatures uses for its FeatureId.
        /// </summary>
        public string MinDimLevel { get { return v.dq(9345); } }
        public string Values { get { return v.dq(9407); } }
        /// <summary>
        /// The two voltage levels within Values.
        /// </summary>
        public string HighVreg { get { return v.dq(12612); } }
        public string LowVreg { get { return v.dq(12634); } }
        public string FeatureId { get { return v.dq(2354); } }
        public string LongName { get { return v.dq(2511); } }
        public string ShortName { get { return v.dq(2511); } }
        /// <summary>
        /// FadeOnTime 11349 and FadeOffTime 11284 are the same numbers that LsiFeatures and
        /// MinDimLevelOneToTenVoltFeatures pass for theirs.
        /// </summary>
        public string FadeOnTime { get { return v.dq(11349); } }
        public string FadeOffTime { get { return v.dq(11284); } }
        public string FadeValues { get { return v.dq(11485); } }
        public string SwitchOffDelayTime { get { return v.dq(11389); } }
        public string LevelTwoDelayTime { get { return v.dq(12568); } }
        public string LevelTwoValue { get { return v.dq(12590); } }
    }
}
