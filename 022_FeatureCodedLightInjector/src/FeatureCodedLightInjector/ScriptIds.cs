namespace FeatureCodedLightInjector
{
    /// <summary>
    /// Script ids that the device's feature description names for this feature.
    /// </summary>
    internal static class ScriptIds
    {
        public const string CodedLightDataFormat = nameof(CodedLightDataFormat);
    }
}
