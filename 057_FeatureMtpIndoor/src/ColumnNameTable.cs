// Placeholder for the MTP indoor plug-in's hidden string table: the real texts are not in the
// source, so each read gives back the member's name followed by the number asked for.
internal static class ColumnNameTable
{
    internal static string fr(int index)
    {
        return "fr" + index;
    }
}
