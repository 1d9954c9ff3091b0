using System.Runtime.CompilerServices;

// The coded light PWM plug-in selects its script by the id kept here.
[assembly: InternalsVisibleTo("FeatureCodedLightPwm")]

namespace FeatureGenerics
{
    internal partial class Strings
    {
        /// <summary>
        /// Script ids that the device's feature description names for the coded light PWM feature.
        /// </summary>
        internal static class CodedLightPwmScript
        {
            internal const string FeatureId_CodedLightPwm = nameof(FeatureId_CodedLightPwm);
        }
    }
}
