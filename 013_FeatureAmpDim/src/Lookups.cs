/// <summary>
/// Stands in for the hidden table of limits and defaults: gives back the number it is asked for.
/// </summary>
internal static class ResourceTables
{
    internal static int GetInt(int code)
    {
        return code;
    }
}

/// <summary>
/// Stands in for the hidden table of script ids, resource names and keys: gives back the member's
/// name followed by the number asked for.
/// </summary>
internal static class StringLookup
{
    internal static string cw(int code)
    {
        return nameof(cw) + code;
    }
}
