/*
 * Power box keys come from v.dq. FeatureId, LongName and ShortName all pass 5132.
 */
namespace Utility
{
    public class PowerBoxFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(5132); } }
        public string LongName { get { return v.dq(5132); } }
        public string ShortName { get { return v.dq(5132); } }
        public string DeviceInfo { get { return v.dq(10888); } }
        public string SerialNumber { get { return v.dq(5147); } }
        public string CommercialDesignation10Nc { get { return v.dq(1429); } }
        public string CommercialDesignationLlc { get { return v.dq(1459); } }
        /// <summary>
        /// SwVersion passes 1114, as RemoteSoftwareUpdateFeature.SwVersion does.
        /// </summary>
        public string SwVersion { get { return v.dq(1114); } }
    }
}
