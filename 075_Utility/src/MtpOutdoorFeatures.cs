/*
 * MTP outdoor keys come from v.dq on every read.
 */
namespace Utility
{
    public class MtpOutdoorFeatures : IFeatures
    {
        public string Values { get { return v.dq(9407); } }
        public string Enabled { get { return v.dq(9432); } }
        public string SelectedResistance { get { return v.dq(12207); } }
        public string NtcExtend { get { return v.dq(11840); } }
        /// <summary>
        /// FeatureId 2276 tells this class apart from MtpIndoorFeatures (2248) and MtpLiteFeatures
        /// (2289), which share its LongName and ShortName numbers.
        /// </summary>
        public string FeatureId { get { return v.dq(2276); } }
        public string LongName { get { return v.dq(2246); } }
        public string ShortName { get { return v.dq(2272); } }
    }
}
