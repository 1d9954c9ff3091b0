/// <summary>
/// Placeholder for the motor control plug-in's hidden number table: the real values are not in the
/// source, so each read gives back the number asked for.
/// </summary>
internal static class ResourceTable
{
    internal static int ReadInt(int index)
    {
        return index;
    }
}

/// <summary>
/// Placeholder for the motor control plug-in's hidden string table (its resource name and keys):
/// the real texts are not in the source, so each read gives back the member's name followed by the
/// number asked for.
/// </summary>
internal static class StringResolver
{
    internal static string GetString(int index)
    {
        return "GetString" + index;
    }
}
