/// <summary>
/// The highest brown-out level, a percentage.
/// </summary>
internal static class FeatureConstants
{
    internal const int BROWN_OUT_LEVEL_MAX = 100;
}
