// Placeholder for the power supply script's hidden number table: the real values are not in the
// source, so each read gives back the number it was asked for.
internal static class ValueTable
{
    internal static int at(int index)
    {
        return index;
    }
}
