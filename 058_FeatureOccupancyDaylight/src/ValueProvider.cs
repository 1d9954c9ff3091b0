// Placeholders for the occupancy daylight plug-in's hidden tables: the real values and texts are
// not in the source, so a number gives back the number asked for and a text gives back its own
// name.
internal static class ValueProvider
{
    internal static int dx(int index)
    {
        return index;
    }

    internal static int ii(int index)
    {
        return index;
    }
}

internal static class rs
{
    internal static string return292 => nameof(return292);
    internal static string return293 => nameof(return293);
    internal static string return294 => nameof(return294);
    internal static string return295 => nameof(return295);
    internal static string return296 => nameof(return296);
    internal static string return297 => nameof(return297);
    internal static string return298 => nameof(return298);
    internal static string return299 => nameof(return299);
}
