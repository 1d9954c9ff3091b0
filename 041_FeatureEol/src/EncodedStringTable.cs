// Placeholder for the EOL plug-in's hidden string table: the real texts are not in the source, so
// each read gives back the member's name followed by the number asked for.
internal static class EncodedStringTable
{
    internal static string GetString(int index)
    {
        return "GetString" + index;
    }
}
