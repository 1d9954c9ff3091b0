// Placeholder for the DALI 102 plug-in's hidden number table: the real values are not in the
// source, so each read gives back the number it was asked for.
internal static class ColumnIndexHelper
{
    internal static int GetIndex(int index)
    {
        return index;
    }

    internal static int cy(int index)
    {
        return index;
    }
}
