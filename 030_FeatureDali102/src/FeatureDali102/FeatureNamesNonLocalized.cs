namespace FeatureDali102
{
    /// <summary>
    /// Feature names as they stand in messages that are not translated.
    /// </summary>
    internal static class FeatureNamesNonLocalized
    {
        internal const string Dali102 = nameof(Dali102);
    }
}
