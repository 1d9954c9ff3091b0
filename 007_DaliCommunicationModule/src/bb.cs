using System.Linq;

/// <summary>
/// The Inflater's hidden tables and tree builder; the tables are not in the tree, so each entry
/// gives back its index, a length its symbol, and no tree is built.
/// </summary>
internal static class bb
{
    internal static readonly HuffmanPair li = new HuffmanPair();

    internal static readonly int[] lm = Enumerable.Range(0, 32).ToArray();

    internal static readonly int[] ln = Enumerable.Range(0, 32).ToArray();

    internal static readonly int[] lj = Enumerable.Range(0, 19).ToArray();

    internal static HuffmanPair lo(IntPair[] literalLengths, IntPair[] distanceLengths)
    {
        return new HuffmanPair();
    }

    internal static void lo(int symbol, out int length, out int extraBits)
    {
        length = symbol;
        extraBits = 0;
    }

    internal static IntPair[] lo(int[] lengths)
    {
        return lengths.Select(length => new IntPair { SecondValue = length }).ToArray();
    }

    internal static void lo(IntPair[] lengths)
    {
    }

    internal static HuffmanNode qk(IntPair[] lengths)
    {
        return new HuffmanNode();
    }
}
