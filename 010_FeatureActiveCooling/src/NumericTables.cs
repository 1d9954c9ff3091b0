/// <summary>
/// Stands in for the hidden table of memory-bank numbers, addresses, lengths and limits: gives
/// back the number it is asked for.
/// </summary>
internal static class NumericTables
{
    internal static int GetInt(int code)
    {
        return code;
    }
}
