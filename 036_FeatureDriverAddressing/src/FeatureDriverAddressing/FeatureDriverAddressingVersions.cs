namespace FeatureDriverAddressing
{
    /// <summary>
    /// Script ids the device's feature description names: V1 for group addressing, V2 for DMX
    /// addressing with personalities.
    /// </summary>
    internal static class FeatureDriverAddressingVersions
    {
        internal const string FeatureDriverAddressingScriptIdV1 = nameof(FeatureDriverAddressingScriptIdV1);
        internal const string FeatureDriverAddressingScriptIdV2 = nameof(FeatureDriverAddressingScriptIdV2);
    }
}
