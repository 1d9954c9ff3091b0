// Placeholder for the device layers' hidden constant table: the real values are not in the source,
// so each read gives back the index it was asked for.
internal static class ArrayLookup
{
    internal static int GetIntValue(int index)
    {
        return index;
    }
}
