/*
 * Gives the names of DALI control gear settings: levels, fade rate and time, extended fade time,
 * short address, operating mode, groups and sixteen scenes, Scene0 to Scene15.
 */
namespace Utility {
    public class Dali102Features : IFeatures {
        public string FeatureId => v.dq(3904);

        public string LongName => v.dq(3928);

        public string ShortName => v.dq(3949);

        public string PowerOnLevel => v.dq(3940);

        public string SystemFailureLevel => v.dq(3959);

        public string MinLevel => v.dq(3844);

        public string MaxLevel => v.dq(3859);

        public string FadeRate => v.dq(3882);

        public string FadeTime => v.dq(9209);

        /// <summary>
        /// The extended fade time is named in two parts, a base and a multiplier.
        /// </summary>
        public string ExtendedFadeTimeBase => v.dq(3873);

        public string ExtendedFadeTimeMultiplier => v.dq(3892);

        public string ShortAddress => v.dq(4049);

        public string OperatingMode => v.dq(4076);

        public string GearGroups => v.dq(4094);

        /// <summary>
        /// The scene numbers are not in order. They run 3979, 3980, 3973 and so on, and Scene10 to
        /// Scene15 pass lower numbers still. Each scene therefore needs its own getter rather than
        /// an offset from Scene0.
        /// </summary>
        public string Scene0 => v.dq(3979);

        public string Scene1 => v.dq(3980);

        public string Scene2 => v.dq(3973);

        public string Scene3 => v.dq(3998);

        public string Scene4 => v.dq(3991);

        public string Scene5 => v.dq(4008);

        public string Scene6 => v.dq(4001);

        public string Scene7 => v.dq(4026);

        public string Scene8 => v.dq(4019);

        public string Scene9 => v.dq(4020);

        public string Scene10 => v.dq(3661);

        public string Scene11 => v.dq(3653);

        public string Scene12 => v.dq(3677);

        public string Scene13 => v.dq(3669);

        public string Scene14 => v.dq(3693);

        public string Scene15 => v.dq(3685);

        public string Values => v.dq(9407);
    }
}
