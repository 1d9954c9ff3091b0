// Placeholder for the production test plug-in's hidden string table: the real texts are not in the
// source, so each read gives back the member's name followed by the number asked for.
internal static class LookupStrings
{
    internal static string bn(int index)
    {
        return "bn" + index;
    }
}
