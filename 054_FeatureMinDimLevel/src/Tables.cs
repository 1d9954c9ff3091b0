/// <summary>
/// Placeholder for the minimum dim level plug-in's hidden number table: the real values are not in
/// the source, so each read gives back the number asked for.
/// </summary>
internal static class Constants
{
    internal static int GetIntValue(int index)
    {
        return index;
    }
}
