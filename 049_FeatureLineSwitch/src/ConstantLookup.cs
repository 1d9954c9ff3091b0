// Placeholder for the line-switch plug-in's hidden number table (bank numbers, addresses, lengths,
// masks and limits): the real values are not in the source, so each read gives back the number
// asked for.
internal static class ConstantLookup
{
    internal static int GetInt32Constant(int index)
    {
        return index;
    }
}
