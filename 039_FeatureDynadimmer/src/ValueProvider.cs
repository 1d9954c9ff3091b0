// Placeholder for the plug-in's hidden constant table: the real values are not in the source, so
// each read gives back the index it was asked for.
internal static class ValueProvider
{
    internal static int jz(int index)
    {
        return index;
    }
}
