/// <summary>
/// Placeholder for the start-up fade time plug-in's hidden number table: the real values are not
/// in the source, so each read gives back the number asked for.
/// </summary>
internal static class ConstantTable
{
    internal static int bg(int index)
    {
        return index;
    }
}
