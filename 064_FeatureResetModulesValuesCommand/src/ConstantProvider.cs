// Placeholder for the reset plug-in's hidden number table (bank, address, length, byte indices and
// shifts): the real values are not in the source, so each read gives back the number asked for.
internal static class ConstantProvider
{
    internal static int GetValue(int index)
    {
        return index;
    }
}
