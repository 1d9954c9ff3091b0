/// <summary>
/// Placeholder for the LumiStep plug-in's hidden number table: the real values are not in the
/// source, so each read gives back the number asked for.
/// </summary>
internal static class DataTables
{
    internal static int GetIntEntry(int index)
    {
        return index;
    }
}

/// <summary>
/// Placeholder for the LumiStep plug-in's hidden string table: the real texts are not in the
/// source, so each read gives back the member's name followed by the number asked for.
/// </summary>
internal static class StringLookup
{
    internal static string GetString(int index)
    {
        return "GetString" + index;
    }

    internal static string es(int index)
    {
        return "es" + index;
    }
}

/// <summary>
/// Rows of a feature item's table.
/// </summary>
internal enum FeatureItem
{
    First
}
