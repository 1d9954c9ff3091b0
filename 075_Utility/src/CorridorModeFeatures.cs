/*
 * Gives the names of corridor mode's enable switch, its two levels and its four times.
 */
namespace Utility {
    public class CorridorModeFeatures : IFeatures {
        public string Enabled => v.dq(9432);

        public string NormalLevel => v.dq(9170);

        public string BackgroundLevel => v.dq(9011);

        /// <summary>
        /// Passes 9209, the same number Dali102Features passes for its FadeTime.
        /// </summary>
        public string FadeTime => v.dq(9209);

        public string ProlongTime => v.dq(9128);

        public string ActivationTime => v.dq(9143);

        public string FadeDelayTime => v.dq(9102);

        public string FeatureId => v.dq(187);

        public string LongName => v.dq(182);

        public string ShortName => v.dq(182);
    }
}
