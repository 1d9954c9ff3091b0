/*
 * Gives the names of a feature with six channel settings, a channel count and an enable switch.
 * Each getter ends in a call to v.dq with a fixed number on every read, and the class keeps no
 * state.
 */
namespace Utility {
    public class CloMultiChannelFeatures : IFeatures {
        public string Enabled => v.dq(9432);

        /// <summary>
        /// Static, so the id can be read without an instance; FeatureId forwards here, so the two
        /// reads share one call.
        /// </summary>
        public static string FeatureIdValue => v.dq(1743);

        public string FeatureId => FeatureIdValue;

        public string LongName => v.dq(1759);

        public string ShortName => v.dq(1779);

        public string Values => v.dq(9407);

        public string NumberOfActiveChannels => v.dq(14405);

        public string ChannelOneSettings => v.dq(1781);

        public string ChannelTwoSettings => v.dq(1690);

        public string ChannelThreeSettings => v.dq(1711);

        public string ChannelFourSettings => v.dq(1714);

        public string ChannelFiveSettings => v.dq(1350);

        public string ChannelSixSettings => v.dq(1386);
    }
}
