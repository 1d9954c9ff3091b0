// Placeholder for the light-sensor plug-in's hidden number table (bank, addresses, shifts, masks and
// limits): the real values are not in the source, so each read gives back the number asked for.
internal static class ConstantTable
{
    internal static int fh(int index)
    {
        return index;
    }

    internal static int jk(int index)
    {
        return index;
    }
}
