// Placeholder for the EOL scripts' hidden table of banks, offsets and defaults: the real values are
// not in the source, so each read gives back the number it was asked for.
internal static class IndexCodes
{
    internal static int cb(int index)
    {
        return index;
    }
}
