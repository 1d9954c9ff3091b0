/// <summary>
/// Stands in for the hidden table of memory-bank numbers, addresses and commands: gives back the
/// number it is asked for.
/// </summary>
internal static class IndexHelper
{
    internal static int dh(int code)
    {
        return code;
    }
}
