namespace FeatureCodedMains.Constants
{
    /// <summary>
    /// Limits and defaults of the coded-mains settings. The fade times are indexes into the lists of
    /// CodedMainsViewModelDefaults; the scene and power-on levels are percentages.
    /// </summary>
    internal static class FeatureSet
    {
        internal static class CodedMains
        {
            internal const byte FadeTimeMin = 0;
            internal const byte FadeTimeMax = 16;
            internal const byte FadeTimeDefault = 0;
            internal const byte FastFadeTimeMin = 0;
            internal const byte FastFadeTimeMax = 38;
            internal const byte FastFadeTimeDefault = 0;
            internal const byte FallbackDetectionTimeMin = 0;
            internal const byte FallbackDetectionTimeMax = 255;
            internal const byte SceneMinimumPercent = 0;
            internal const byte SceneMaximumPercent = 100;
            internal const byte SceneMinimumLevel = 1;
            internal const byte SceneIntermediateLevel = 50;
            internal const byte SceneMaximumLevel = 100;
        }
    }
}
