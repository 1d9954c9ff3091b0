/*
 * Gives the names of a DALI power supply feature: its enable switch, its id and its two names.
 */
namespace Utility {
    public class DaliPowerSupplyFeatures : IFeatures {
        public string Enabled => v.dq(9432);

        public string FeatureId => v.dq(3744);

        public string LongName => v.dq(3760);

        public string ShortName => v.dq(3398);
    }
}
