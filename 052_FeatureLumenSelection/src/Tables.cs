/// <summary>
/// Placeholder for the lumen selection plug-in's hidden number table: the real values are not in
/// the source, so each read gives back the number asked for.
/// </summary>
internal static class ConstantProvider
{
    internal static int GetInt(int index)
    {
        return index;
    }
}

/// <summary>
/// Placeholder for the lumen selection plug-in's hidden string table: the real texts are not in
/// the source, so each read gives back the member's name followed by the number asked for.
/// </summary>
internal static class ResourceStrings
{
    internal static string GetString(int index)
    {
        return "GetString" + index;
    }
}
