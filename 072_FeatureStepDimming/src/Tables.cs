/// <summary>
/// Stands in for the hidden table of limits and defaults: gives back the number it is asked for.
/// </summary>
internal static class ResourceTables
{
    internal static int GetIntValue(int index)
    {
        return index;
    }
}

/// <summary>
/// Stands in for the hidden table of script ids: gives back the member's name followed by the
/// number asked for.
/// </summary>
internal static class MessageStrings
{
    internal static string GetString(int index)
    {
        return nameof(GetString) + index;
    }
}
