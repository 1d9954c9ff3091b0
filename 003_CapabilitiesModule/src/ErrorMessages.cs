/// <summary>
/// The part's table of texts: feature script names, id suffixes and argument names. The table
/// itself is not in the tree, so each entry gives back its member name and index.
/// </summary>
internal static class ErrorMessages
{
    internal static string py(int index)
    {
        return "py" + index;
    }
}
