/// <summary>
/// Placeholder for the power supply plug-in's hidden number table: the real values are not in the
/// source, so each read gives back the number asked for.
/// </summary>
internal static class ColumnIndexProvider
{
    internal static int cc(int index)
    {
        return index;
    }
}

/// <summary>
/// Placeholder for the power supply plug-in's hidden string table (its resource name and keys):
/// the real texts are not in the source, so each read gives back the member's name followed by the
/// number asked for.
/// </summary>
internal static class StringLookup
{
    internal static string bz(int index)
    {
        return "bz" + index;
    }
}
