/*
 * Gives the names of driver addressing: a DMX address, a personality and grouping with a group
 * size and a group address.
 */
namespace Utility {
    public class DriverAddressing : IFeatures {
        public string FeatureId => v.dq(3281);

        public string LongName => v.dq(3296);

        public string ShortName => v.dq(3318);

        public string DmxAddress => v.dq(10752);

        public string Personality => v.dq(12693);

        public string Grouping => v.dq(10969);

        public string GroupSize => v.dq(10793);

        public string GroupAddress => v.dq(10812);
    }
}
