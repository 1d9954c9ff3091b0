// Placeholder for the emergency plug-in's hidden number table (bank, addresses, lengths, indices,
// limits and option keys): the real values are not in the source, so each read gives back the
// number asked for.
internal static class CodeTable
{
    internal static int ct(int index)
    {
        return index;
    }
}
