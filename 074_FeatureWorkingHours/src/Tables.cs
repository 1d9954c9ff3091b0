/// <summary>
/// Stands in for the hidden table of limits: gives back the number it is asked for.
/// </summary>
internal static class DataTables
{
    internal static int GetInt(int index)
    {
        return index;
    }
}
