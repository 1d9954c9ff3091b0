using System.Linq;

/// <summary>
/// The Inflater's hidden tables and tree builder; the tables are not in the tree, so each entry
/// gives back its index, a length its symbol, and no tree is built.
/// </summary>
internal static class DeflateTables
{
    internal static readonly HuffmanPair FixedTables = new HuffmanPair();

    internal static readonly int[] DistanceBase = Enumerable.Range(0, 32).ToArray();

    internal static readonly int[] DistanceExtraBits = Enumerable.Range(0, 32).ToArray();

    internal static readonly int[] CodeLengthOrder = Enumerable.Range(0, 19).ToArray();

    internal static HuffmanPair BuildTables(IntPair[] literalLengths, IntPair[] distanceLengths)
    {
        return new HuffmanPair();
    }

    internal static void GetLengthInfo(int symbol, out int length, out int extraBits)
    {
        length = symbol;
        extraBits = 0;
    }

    internal static IntPair[] ToCodeEntries(int[] lengths)
    {
        return lengths.Select(length => new IntPair { SecondValue = length }).ToArray();
    }

    internal static void AssignCodes(IntPair[] lengths)
    {
    }

    internal static HuffmanNode BuildTree(IntPair[] lengths)
    {
        return new HuffmanNode();
    }
}
