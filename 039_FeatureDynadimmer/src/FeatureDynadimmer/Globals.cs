namespace FeatureDynadimmer
{
    /// <summary>
    /// Script ids the device's feature description names: the dim-level schedule, its
    /// configuration with the override, and the scenes in their own bank.
    /// </summary>
    internal static class Globals
    {
        internal const string ScriptDimLevel = nameof(ScriptDimLevel);
        internal const string ScriptConfig = nameof(ScriptConfig);
        internal const string ScriptScenes = nameof(ScriptScenes);
    }
}
