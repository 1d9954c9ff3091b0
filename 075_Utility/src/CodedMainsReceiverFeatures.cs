/*
 * Gives the names of a coded mains receiver's id, its two names and its control output, each read
 * through v.dq with a fixed number.
 */
namespace Utility {
    public class CodedMainsReceiverFeatures : IFeatures {
        public string FeatureId => v.dq(316);

        public string LongName => v.dq(449);

        public string ShortName => v.dq(481);

        public string ControlOutput => v.dq(484);
    }
}
