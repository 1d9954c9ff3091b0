/// <summary>
/// The part's hidden numbers: a number gives back the number asked for.
/// </summary>
internal static class ResourceLoader
{
    internal static int GetInt(int id)
    {
        return id;
    }
}

/// <summary>
/// The part's hidden texts: a number gives back the member's name followed by that number.
/// </summary>
internal static class ResourceStrings
{
    internal static string LookupString(int id)
    {
        return "LookupString" + id;
    }
}
