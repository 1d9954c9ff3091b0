/*
 * Gives the names of dynadim's settings: time-based and midnight-line modes, scenes and their
 * count, the minimum dim level and the override. It also gives the column and error names used for
 * scenes. The first group calls v.dq with fixed numbers. The rest are literals or nameof values.
 */
namespace Utility {
    public class DynadimFeatures : IFeatures {
        public string TimeBased => v.dq(9256);

        public string MidnightLine => v.dq(9267);

        public string Enabled => v.dq(9432);

        public string NumberOfScenes => v.dq(11586);

        public string Scenes => v.dq(9463);

        public string MinDimLevel => v.dq(9345);

        public string Override => v.dq(12185);

        public string FeatureId => v.dq(2925);

        public string LongName => v.dq(2925);

        public string ShortName => v.dq(2925);

        public string LightLevel => v.dq(11673);

        /// <summary>
        /// Columns of a scene, named as the LED dimmer names them, and the names the scripts'
        /// range errors give.
        /// </summary>
        public string Scenes_Hrs => "Hours";

        /// <summary>
        /// These three are fixed literals, so they keep their values if the properties are renamed.
        /// </summary>
        public string Scenes_Min => "Minutes";

        public string Scenes_DimLevel => "DimPercent";

        /// <summary>
        /// nameof returns the property's own name, so renaming Scenes_FadeTime or Scenes_IsValid
        /// changes the string it returns.
        /// </summary>
        public string Scenes_FadeTime => nameof(Scenes_FadeTime);

        public string Scenes_IsValid => nameof(Scenes_IsValid);

        /// <summary>
        /// DimLevel, Fade, Hour and Minute likewise return their own names.
        /// </summary>
        public string DimLevel => nameof(DimLevel);

        public string Fade => nameof(Fade);

        public string Hour => nameof(Hour);

        public string Minute => nameof(Minute);
    }
}
