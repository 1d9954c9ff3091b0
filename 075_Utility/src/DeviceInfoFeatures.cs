/*
 * Gives the names of device identity data: the model, the label, the order code and three LED bin
 * and color codes.
 */
namespace Utility {
    public class DeviceInfoFeatures : IFeatures {
        public string FeatureId => v.dq(3186);

        public string LongName => v.dq(3190);

        public string ShortName => v.dq(3190);

        public string DeviceModel => v.dq(10502);

        public string DeviceLabel => v.dq(10541);

        public string OrderCode => v.dq(10548);

        public string LedReferenceBinCode => v.dq(10719);

        public string LedColorCode => v.dq(10740);

        public string LedBinCode => v.dq(10640);
    }
}
