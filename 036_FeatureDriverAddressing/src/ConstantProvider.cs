// Placeholder for the plug-in's hidden constant table: the real values are not in the source, so
// each read gives back the index it was asked for.
internal static class ConstantProvider
{
    internal static int ck(int index)
    {
        return index;
    }
}
