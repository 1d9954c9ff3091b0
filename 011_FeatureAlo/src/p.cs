/// <summary>
/// Stands in for the hidden table of the ALO memory-bank number, address and field positions:
/// gives back the number it is asked for.
/// </summary>
internal static class p
{
    internal static int bn(int code)
    {
        return code;
    }
}
