/// <summary>
/// Lookup of the module's hidden constants; the table is not in the tree, so each entry is the
/// number asked for.
/// </summary>
internal static class ConstantLookup
{
    internal static int GetIntEntry(int id)
    {
        return id;
    }
}
