namespace FeatureMinDimLevel1To10V
{
    /// <summary>
    /// Script ids of the 1-10 V feature as the device's feature description names them.
    /// </summary>
    internal static class FeatureInfo
    {
        internal const string TurnOn = nameof(TurnOn);
        internal const string ReadState = nameof(ReadState);
        internal const string ReadMax = nameof(ReadMax);
        internal const string ReadMin = nameof(ReadMin);
        internal const string WriteMin = nameof(WriteMin);
    }
}
