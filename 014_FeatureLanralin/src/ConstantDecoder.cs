// Placeholder for the scripts' hidden constant table: the real values are not in the source, so
// each read gives back the index it was asked for.
internal static class ConstantDecoder
{
    internal static int du(int index)
    {
        return index;
    }
}
