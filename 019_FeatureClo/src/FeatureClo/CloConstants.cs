namespace FeatureClo
{
    /// <summary>
    /// Script ids a device's feature description gives for the CLO scripts.
    /// </summary>
    internal static class CloConstants
    {
        internal const string CloWriteShadowScript = "Clo";
    }

    internal static class CloLiteConstants
    {
        internal const string CloLiteWriteShadowScript = "CloLite";
    }

    internal static class CloHidConstants
    {
        internal const string CLOhidWriteSHadowScript = "CloHid";
    }
}
