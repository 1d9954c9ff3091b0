// Placeholder for the LCU 2071 plug-in's hidden string table: the real texts are not in the source,
// so each read gives back the member's name followed by the number asked for.
internal static class TextResources
{
    internal static string bd(int index)
    {
        return "bd" + index;
    }
}
