/// <summary>
/// Placeholder for the hidden table of numbers this assembly reads its constants from: the real
/// values are not in the source, so every read gives back the number asked for.
/// </summary>
internal static class ResourceReader
{
    internal static int GetInt(int index)
    {
        return index;
    }

    internal static double GetDouble(int index)
    {
        return index;
    }

    internal static long GetLong(int index)
    {
        return index;
    }
}
