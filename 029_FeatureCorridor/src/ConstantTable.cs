/// <summary>
/// Placeholder for the hidden table of corridor limits, defaults and version numbers: the real
/// values are not in the source, so each read gives back the index it was asked for.
/// </summary>
internal static class ConstantTable
{
    internal static int GetRangeValue(int index)
    {
        return index;
    }
}
