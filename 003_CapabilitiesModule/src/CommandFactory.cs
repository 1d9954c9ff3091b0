/// <summary>
/// Gives the id of a sub memory bank. The table behind it is not in the tree, so the id is made
/// from the two numbers asked for alone, distinct for every pair the part asks for.
/// </summary>
internal static class CommandFactory
{
    internal static ushort je(int mb, int subMb)
    {
        return (ushort)(mb * 100 + subMb);
    }
}
