/// <summary>
/// Script id of the variant that writes through command entries.
/// </summary>
internal static class MinDimLevelScriptStrings
{
    internal const string ScriptId = "MinDimLevelScript";
}

/// <summary>
/// Script id of the variant that writes the bank directly.
/// </summary>
internal static class MinDimLevelRealTimeValueDataScriptStrings
{
    internal const string ScriptId = "MinDimLevelRealTimeValueDataScript";
}
