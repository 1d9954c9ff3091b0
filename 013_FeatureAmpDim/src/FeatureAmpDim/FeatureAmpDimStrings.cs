using System.Resources;

namespace FeatureAmpDim
{
    /// <summary>
    /// Validation messages of the amplitude dimming values, from their resource.
    /// </summary>
    internal static class FeatureAmpDimStrings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("FeatureAmpDim.FeatureAmpDimStrings", typeof(FeatureAmpDimStrings).Assembly);

        internal static string VoltageLevelsTooClose => ResourceManager.GetString(nameof(VoltageLevelsTooClose));

        internal static string LevelsInWrongOrder => ResourceManager.GetString(nameof(LevelsInWrongOrder));
    }
}
