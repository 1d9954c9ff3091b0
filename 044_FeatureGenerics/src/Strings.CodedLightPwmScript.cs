namespace FeatureGenerics
{
    public partial class Strings
    {
        /// <summary>
        /// Script ids that the device's feature description names for the coded light PWM feature.
        /// </summary>
        public static class CodedLightPwmScript
        {
            public const string FeatureId_CodedLightPwm = nameof(FeatureId_CodedLightPwm);
        }
    }
}
