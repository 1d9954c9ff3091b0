/// <summary>
/// Lookup of the bank, offsets, lengths and limits the injector code reads by number. The table
/// behind it is not part of the source, so each entry gives back the number it was asked for.
/// </summary>
internal static class IndexLookup
{
    internal static int fr(int index)
    {
        return index;
    }
}
