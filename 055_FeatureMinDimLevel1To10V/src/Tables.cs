/// <summary>
/// Placeholder for the 1-10 V plug-in's hidden number table: the real values are not in the
/// source, so each read gives back the number asked for.
/// </summary>
internal static class VersionConstants
{
    internal static int el(int index)
    {
        return index;
    }

    internal static double iv(int index)
    {
        return index;
    }
}

/// <summary>
/// Placeholder for the 1-10 V plug-in's hidden string table: the real texts are not in the source,
/// so each read gives back the member's name followed by the number asked for.
/// </summary>
internal static class ResourceKeyTable
{
    internal static string ei(int index)
    {
        return "ei" + index;
    }
}
