namespace FeatureTouchAndDim.Scripts
{
    /// <summary>
    /// Script ids the device's feature description names, one per device script of this feature.
    /// </summary>
    internal static class FeatureTouchAndDimScriptConstants
    {
        internal const string GetTouchStates = nameof(GetTouchStates);
        internal const string ClearTouchStates = nameof(ClearTouchStates);
        internal const string StoreTouchStates = nameof(StoreTouchStates);
    }
}
