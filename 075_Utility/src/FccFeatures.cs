/*
 * FCC keys come from v.dq on every read. FeatureId and ShortName share 2946.
 */
namespace Utility
{
    public class FccFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(2946); } }
        public string LongName { get { return v.dq(2950); } }
        public string ShortName { get { return v.dq(2946); } }
        /// <summary>
        /// Enabled passes 9432, as the Enabled keys of the other feature classes do.
        /// </summary>
        public string Enabled { get { return v.dq(9432); } }
        public string TestId { get { return v.dq(13921); } }
        public string ZigBeeChannel { get { return v.dq(13938); } }
        public string TxPower { get { return v.dq(13853); } }
        public string LightLevel { get { return v.dq(11673); } }
        /// <summary>
        /// Crc passes 13868, not the 13856 that RemoteSoftwareUpdateFeature.Crc passes, so the two
        /// are not interchangeable.
        /// </summary>
        public string Crc { get { return v.dq(13868); } }
    }
}
