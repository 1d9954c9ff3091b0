/// <summary>
/// Lookup of the module's hidden strings; the table is not in the tree, so each text is the
/// member's name followed by the number asked for.
/// </summary>
internal static class ResourceLoader
{
    internal static string GetString(int id)
    {
        return nameof(GetString) + id;
    }
}
