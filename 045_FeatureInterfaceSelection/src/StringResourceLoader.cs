// Placeholder for the interface-selection plug-in's hidden string table: the real texts are not in
// the source, so each read gives back the member's name followed by the number asked for.
internal static class StringResourceLoader
{
    internal static string LookupString(int index)
    {
        return "LookupString" + index;
    }
}
