/*
 * Gives the names of a communication box's read-only data: device info, designations and software
 * and modem versions. The id and both names pass 1410.
 */
namespace Utility {
    public class ComBoxReadOnlyFeatures : IFeatures {
        public string FeatureId => v.dq(1410);

        public string LongName => v.dq(1410);

        public string ShortName => v.dq(1410);

        public string DeviceInfo => v.dq(10888);

        public string CtcId => v.dq(1427);

        public string CommercialDesignation10Nc => v.dq(1429);

        public string CommercialDesignationLlc => v.dq(1459);

        public string SwVersion => v.dq(1114);

        public string ModemHwSwVersion => v.dq(1104);
    }
}
