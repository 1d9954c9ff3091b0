/*
 * Simple data holders used by the decoder: a growable int list, a Huffman code and its length,
 * tree nodes, and the pair of literal and distance trees built for a block.
 */
using System;

/// <summary>
/// 可変長の整数リスト
/// </summary>
internal class IntList
{
    private int[] items;
    private int count;

    public int Count
    {
        get { return count; }
    }

    public int this[int index]
    {
        get { return items[index]; }
    }

    public IntList()
    {
        items = new int[16];
    }

    /// <summary>
    /// Doubles capacity when full; for example, the 17th Add copies 16 items into a 32-slot array.
    /// Returns the index the value was stored at.
    /// </summary>
    public int Add(int value)
    {
        if (count == items.Length)
        {
            int[] larger = new int[count * 2];
            System.Array.Copy(items, 0, larger, 0, count);
            items = larger;
        }
        items[count] = value;
        return count++;
    }

    public int[] ToArray()
    {
        int[] result = new int[count];
        System.Array.Copy(items, 0, result, 0, count);
        return result;
    }
}

/// <summary>
/// Huffman 符号とその長さ
/// </summary>
internal struct CodeEntry
{
    public int Code;
    public int Length;
}

/// <summary>
/// Huffman 木のノード
/// </summary>
internal sealed class HuffmanNode
{
    /// <summary>
    /// Leaves carry Symbol; inner nodes lead to Zero or One for each input bit.
    /// </summary>
    internal bool IsLeaf;
    internal ushort Symbol;
    internal HuffmanNode Zero;
    internal HuffmanNode One;
}

/// <summary>
/// リテラル／長さと距離の Huffman 木
/// </summary>
internal sealed class HuffmanTables
{
    internal HuffmanNode LiteralRoot;
    internal HuffmanNode DistanceRoot;
}
