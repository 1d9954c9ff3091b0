// Placeholder for the lamp selection's hidden constant table: the real values are not in the
// source, so each read gives back the number it was asked for.
internal static class ValueTables
{
    internal static int ReadInt(int index)
    {
        return index;
    }
}
