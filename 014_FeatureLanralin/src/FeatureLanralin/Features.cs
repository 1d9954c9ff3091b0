using Utility;

namespace FeatureLanralin
{
    /// <summary>
    /// How this program shows the features' enabling modes.
    /// </summary>
    internal static class Features
    {
        internal static class Lanralin
        {
            /// <summary>
            /// The device's enabling mode decides whether the feature can be switched on and off.
            /// </summary>
            internal static CommonFeatureEnum.EnablingModeSetting EnableOptions { get; set; } = CommonFeatureEnum.EnablingModeSetting.Enabled;
        }
    }
}
