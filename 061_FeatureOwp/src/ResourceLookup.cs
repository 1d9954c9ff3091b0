// Placeholder for the OWP scripts' hidden number table: the real values are not in the source, so
// each read gives back the number it was asked for.
internal static class ResourceLookup
{
    internal static int GetInt(int index)
    {
        return index;
    }
}
