/// <summary>
/// The part's table of numbers: bank ids, addresses, lengths and enum values. The table itself is
/// not in the tree, so each entry gives back its own index.
/// </summary>
internal static class ValueTable
{
    internal static int Get(int index)
    {
        return index;
    }

    internal static int qb(int index)
    {
        return index;
    }
}
