/// <summary>
/// Placeholder for the hidden table of texts this assembly reads its strings from: the real texts
/// are not in the source, so each read gives back the member's name followed by the number asked
/// for.
/// </summary>
internal static class StringResolver
{
    internal static string GetString(int index)
    {
        return "GetString" + index;
    }
}
