/*
 * The group keys come from v.dq: one GroupValues key and one settings key for each of four
 * coloured groups.
 */
namespace Utility
{
    public class Lcu2070Features : IFeatures
    {
        /// <summary>
        /// FeatureId and ShortName share 2783, while LongName uses 2775.
        /// </summary>
        public string FeatureId { get { return v.dq(2783); } }
        public string LongName { get { return v.dq(2775); } }
        public string ShortName { get { return v.dq(2783); } }
        public string GroupValues { get { return v.dq(13231); } }
        public string RedGroupSettings { get { return v.dq(13242); } }
        public string PurpleGroupSettings { get { return v.dq(12879); } }
        public string GreenGroupSettings { get { return v.dq(12881); } }
        public string YellowGroupSettings { get { return v.dq(12900); } }
    }
}
