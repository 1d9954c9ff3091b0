/*
 * Names one feature's id, value and two names as strings read through v.dq. Here LongName and
 * ShortName use different numbers.
 */
namespace Utility {
    public class WorkingHoursFeatures : IFeatures {
        public string FeatureId =>
                v.dq(8015);
        public string Value =>
                v.dq(9379);
        public string LongName =>
                v.dq(8026);
        public string ShortName =>
                v.dq(8037);
    }
}
