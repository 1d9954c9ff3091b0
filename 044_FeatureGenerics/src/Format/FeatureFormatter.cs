namespace FeatureGenerics.Format
{
    /// <summary>
    /// Limits of the percentage sliders of the feature views.
    /// </summary>
    public static class FeatureFormatter
    {
        public const int MinSliderPercentage = 0;

        public const int MaxSliderPercentage = 100;
    }
}
