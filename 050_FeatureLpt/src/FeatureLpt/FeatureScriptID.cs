namespace FeatureLpt
{
    /// <summary>
    /// Script ids that the device's feature description names.
    /// </summary>
    internal static class FeatureScriptID
    {
        internal const string LptV1 = nameof(LptV1);
    }
}
