/// <summary>
/// Placeholder for the hidden table of coded-mains bank numbers, addresses and limits: the real
/// values are not in the source, so each read gives back the index it was asked for.
/// </summary>
internal static class CodeConvert
{
    internal static int cv(int index)
    {
        return index;
    }
}
