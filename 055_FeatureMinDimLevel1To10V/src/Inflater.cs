/*
 * Decodes a compressed bit stream one block at a time. Inflate pulls output through InflateReader
 * in 4096-byte chunks. InflateReader parses block headers and Huffman-coded symbols through
 * BitReader, and records every output byte in OutputWindow so later back-references can copy from
 * it. State carries over between Read calls: the current block type, the unread part of a stored
 * block and an unfinished match copy (pendingLength with distance) resume where the caller's
 * buffer filled. Malformed headers, codes, lengths or distances raise InvalidDataException.
 */
using System;
using System.IO;

/// <summary>
/// 圧縮データの展開を行います。
/// </summary>
internal sealed class Inflater
{
    /// <summary>
    /// 入力ストリームを展開して出力ストリームへ書き込みます。
    /// </summary>
    public static void Inflate(System.IO.Stream input, System.IO.Stream output)
    {
        byte[] buffer = new byte[4096];
        InflateReader reader = new InflateReader(input);
        int read;
        // Read returns 0 only once no further block can be read, which ends the copy loop.
        while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
            output.Write(buffer, 0, read);
    }

    /// <summary>
    /// ストリームからブロック単位で展開して読み出します。
    /// </summary>
    public sealed class InflateReader
    {
        private BitReader bits;
        private HuffmanTables tables;
        /// <summary>
        /// Set from the first header bit; after that block, the next header request reports end of
        /// stream.
        /// </summary>
        private bool lastBlock;
        /// <summary>
        /// Bytes still to copy from the current stored block.
        /// </summary>
        private int storedRemaining;
        private long blockStart;
        private long blockEnd;
        private bool endOfStream;
        /// <summary>
        /// Match bytes not yet copied because the caller's buffer filled; ReadBlock copies them
        /// before decoding new symbols.
        /// </summary>
        private int pendingLength;
        private bool endOfBlock;
        /// <summary>
        /// ReadBlock rejects any distance larger than this window's size.
        /// </summary>
        private OutputWindow window = new OutputWindow(32769);
        /// <summary>
        /// -1 means no active block, so Read parses a new header before decoding.
        /// </summary>
        private int blockType = -1;
        private int distance = -1;

        public InflateReader(System.IO.Stream input)
        {
            bits = new BitReader(input);
        }

        /// <summary>
        /// 展開したデータを指定されたバッファへ読み出します。
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0)
                return 0;
            if (endOfStream)
                return 0;

            int total = 0;
            while (total < count)
            {
                // ReadBlockHeader returns false after the final block, which makes endOfStream
                // permanent for this reader.
                while (blockType < 0 && !endOfStream)
                    endOfStream = !ReadBlockHeader();
                if (endOfStream)
                    break;

                // A result of 0 means the block is exhausted (stored bytes used up or end-of-block
                // symbol already seen), so blockType resets and the next pass reads another
                // header.
                int read = ReadBlock(buffer, offset + total, count - total);
                if (read <= 0)
                    blockType = -1;
                else
                    total += read;
            }
            return total;
        }

        private bool ReadBlockHeader()
        {
            if (lastBlock)
                return false;

            blockStart = bits.Position;
            // A header is one final-block bit followed by a 4-bit type; 8 selects a stored block,
            // 13 fixed tables, 3 dynamic tables, and any other value throws.
            lastBlock = bits.ReadBits(1) > 0;
            blockType = bits.ReadBits(4);
            if (blockType == 8)
            {
                // Stored data starts on a byte boundary, so leftover bits are dropped before the
                // 16-bit length, which is XORed with a constant to give the byte count.
                bits.AlignToByte();
                storedRemaining = bits.ReadBits(16) ^ 26963;
                tables = null;
                // Setting endOfBlock keeps ReadBlock's Huffman branch from running; the stored
                // branch is driven by storedRemaining instead.
                endOfBlock = true;
            }
            else if (blockType == 13)
            {
                storedRemaining = 0;
                tables = DeflateTables.FixedTables;
                endOfBlock = false;
            }
            else if (blockType == 3)
            {
                CodeEntry[] literalCodes;
                CodeEntry[] distanceCodes;
                ReadDynamicTables(bits, out literalCodes, out distanceCodes);
                storedRemaining = 0;
                tables = DeflateTables.BuildTables(literalCodes, distanceCodes);
                endOfBlock = false;
            }
            else
                throw new InvalidDataException();
            blockEnd = bits.Position;
            return true;
        }

        private int ReadBlock(byte[] buffer, int offset, int count)
        {
            int start = offset;
            if (blockType == 8)
            {
                if (storedRemaining > 0)
                {
                    int n = Math.Min(count, storedRemaining);
                    long before = bits.Position;
                    bits.ReadBytes(buffer, offset, n);
                    // Position grows by 8 bits per byte actually read, so a short read at end of
                    // input turns into InvalidDataException here.
                    if (bits.Position - before != ((long)n << 3))
                        throw new InvalidDataException();
                    // Stored bytes also go into the window so later blocks can refer back to them.
                    window.Write(buffer, offset, n);
                    storedRemaining -= n;
                    offset += n;
                }
            }
            else if (!endOfBlock)
            {
                if (pendingLength > 0)
                    CopyMatch(buffer, ref offset, ref count);

                while (count > 0)
                {
                    int symbol = DecodeSymbol(bits, tables.LiteralRoot);
                    // Symbol 256 ends the block; bytes already produced are returned, and the next
                    // call returns 0.
                    endOfBlock = symbol == 256;
                    if (endOfBlock)
                        break;

                    if (symbol < 256)
                    {
                        buffer[offset++] = (byte)symbol;
                        window.WriteByte((byte)symbol);
                        count--;
                    }
                    else if (symbol <= 285)
                    {
                        int length = DecodeLength(bits, symbol);
                        distance = DecodeDistance(bits, tables.DistanceRoot);
                        // The distance may reach no further back than the window holds and than
                        // the bytes output so far; for example, distance 5 after only 3 output
                        // bytes throws.
                        if (distance <= 0 || distance > window.size || distance > window.totalWritten)
                            throw new InvalidDataException();
                        pendingLength = length;
                        CopyMatch(buffer, ref offset, ref count);
                    }
                }
            }
            blockEnd = bits.Position;
            return offset - start;
        }

        /// <summary>
        /// 直前に出力したデータを繰り返して書き込みます。
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            // Copies min(pendingLength, count) bytes; the rest stays in pendingLength, and the
            // next call re-reads the window at the same distance, which by then includes the bytes
            // just written.
            int n = Math.Min(pendingLength, count);
            byte[] recent = window.GetRecent(distance, Math.Min(n, distance));
            count -= n;
            pendingLength -= n;
            // When distance is shorter than the copy, recent holds only distance bytes and is
            // repeated: with last bytes "ab", distance 2 and n 5, the loop writes "ab" twice and
            // the final copy writes "a", giving "ababa".
            while (n > recent.Length)
            {
                System.Array.Copy(recent, 0, buffer, offset, recent.Length);
                offset += recent.Length;
                n -= recent.Length;
                window.Write(recent, 0, recent.Length);
            }
            System.Array.Copy(recent, 0, buffer, offset, n);
            offset += n;
            window.Write(recent, 0, n);
        }

        /// <summary>
        /// Discards up to count decoded bytes through Read in 1024-byte pieces; returns false if
        /// the stream ends first.
        /// </summary>
        public bool Skip(int count)
        {
            byte[] buffer = new byte[1024];
            int read;
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
                count -= read;
            return count <= 0;
        }

        /// <summary>
        /// Reads and discards output until Read returns 0, leaving the reader at end of stream.
        /// </summary>
        public void Drain()
        {
            byte[] buffer = new byte[1024];
            while (Read(buffer, 0, 1024) > 0)
            {
            }
        }

        /// <summary>
        /// Walks the tree one bit at a time (0 goes to Zero, 1 goes to One) until it reaches a
        /// leaf; a missing child means the bits match no code, so it throws.
        /// </summary>
        private static int DecodeSymbol(BitReader bits, HuffmanNode node)
        {
            while (node != null && !node.IsLeaf)
            {
                int bit = bits.ReadBits(1);
                node = bit > 0 ? node.One : node.Zero;
            }
            if (node == null)
                throw new InvalidDataException();
            return node.Symbol;
        }

        private static int DecodeLength(BitReader bits, int symbol)
        {
            int length;
            int extraBits;
            DeflateTables.GetLengthInfo(symbol, out length, out extraBits);
            // The extra bits are read as an unsigned number and added to the base length for this
            // symbol.
            if (extraBits > 0)
                return length + bits.ReadBits(extraBits);
            return length;
        }

        private static int DecodeDistance(BitReader bits, HuffmanNode root)
        {
            // The distance code indexes the base and extra-bit tables; the extra-bit value is
            // added to the base.
            int code = DecodeSymbol(bits, root);
            int distance = DeflateTables.DistanceBase[code];
            int extraBits = DeflateTables.DistanceExtraBits[code];
            if (extraBits <= 0)
                return distance;
            return distance + bits.ReadBits(extraBits);
        }

        private void ReadDynamicTables(BitReader bits, out CodeEntry[] literalCodes, out CodeEntry[] distanceCodes)
        {
            // Counts come from the header: 5 bits + 257 literal/length lengths, 5 bits + 1
            // distance lengths, and 4 bits + 4 three-bit code-length lengths.
            int literalCount = bits.ReadBits(5) + 257;
            int distanceCount = bits.ReadBits(5) + 1;
            int codeLengthCount = bits.ReadBits(4) + 4;
            int[] order = DeflateTables.CodeLengthOrder;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++)
                codeLengthLengths[order[i]] = bits.ReadBits(3);

            HuffmanNode codeLengthRoot = DeflateTables.BuildTree(DeflateTables.ToCodeEntries(codeLengthLengths));
            // Literal and distance lengths are decoded as one sequence, so a repeat run may cross
            // between the two sets; the sequence is split at literalCount afterwards.
            int[] lengths = ReadCodeLengths(bits, codeLengthRoot, literalCount + distanceCount);

            literalCodes = new CodeEntry[literalCount];
            for (int i = 0; i < literalCount; i++)
                literalCodes[i].Length = lengths[i];
            DeflateTables.AssignCodes(literalCodes);

            distanceCodes = new CodeEntry[distanceCount];
            for (int i = 0; i < distanceCount; i++)
                distanceCodes[i].Length = lengths[i + literalCount];
            DeflateTables.AssignCodes(distanceCodes);
        }

        private static int[] ReadCodeLengths(BitReader bits, HuffmanNode root, int count)
        {
            int[] lengths = new int[count];
            int i = 0;
            while (i < count)
            {
                int symbol = DecodeSymbol(bits, root);
                if (symbol < 16)
                {
                    lengths[i] = symbol;
                }
                else if (symbol == 16)
                {
                    // Symbol 16 repeats the previous length 3 to 6 times, so it cannot come first;
                    // for example, extra bits 2 copy lengths[i-1] into the next 5 slots.
                    if (i == 0)
                        throw new InvalidDataException();
                    int repeat = bits.ReadBits(2) + 3;
                    if (i + repeat > count)
                        throw new InvalidDataException();
                    for (int j = 0; j < repeat; j++)
                        lengths[i + j] = lengths[i - 1];
                    i += repeat - 1;
                }
                else if (symbol == 17)
                {
                    // Symbols 17 and 18 mean runs of zeros (3–10 and 11–138 long); the array
                    // already holds zeros, so only i advances.
                    int zeros = bits.ReadBits(3) + 3;
                    if (i + zeros > count)
                        throw new InvalidDataException();
                    i += zeros - 1;
                }
                else if (symbol == 18)
                {
                    int zeros = bits.ReadBits(7) + 11;
                    if (i + zeros > count)
                        throw new InvalidDataException();
                    i += zeros - 1;
                }
                // The runs above add one less than their length because this shared increment
                // covers their first slot.
                i++;
            }
            return lengths;
        }
    }

    /// <summary>
    /// ストリームからビット単位で読み出します。
    /// </summary>
    private sealed class BitReader
    {
        /// <summary>
        /// bitBuffer holds bitCount bits taken from the stream, least significant first, and the
        /// lowest bitOffset of them are already consumed.
        /// </summary>
        private uint bitBuffer;
        private int bitOffset;
        private int bitCount;
        private System.IO.Stream stream;
        /// <summary>
        /// Total bits consumed, including bits dropped by AlignToByte and bytes read through
        /// ReadBytes.
        /// </summary>
        internal long Position;

        internal BitReader(System.IO.Stream stream)
        {
            this.stream = stream;
        }

        internal int ReadBits(int count)
        {
            Position += count;
            int needed = count - (bitCount - bitOffset);
            while (needed > 0)
            {
                // Each new byte goes above the buffered bits; at end of stream ReadByte returns -1
                // and the checked cast throws OverflowException.
                bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                bitCount += 8;
                needed -= 8;
            }

            int value = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
            bitOffset += count;
            if (bitCount == bitOffset)
            {
                bitCount = bitOffset = 0;
                bitBuffer = 0u;
                return value;
            }
            // Consumed whole bytes are shifted out so the buffer cannot overflow; for example,
            // with bitCount 16 and bitOffset 9 the buffer shifts by 9, leaving bitCount 7 and
            // bitOffset 0.
            if (bitOffset >= 8)
            {
                bitBuffer >>= bitOffset;
                bitCount -= bitOffset;
                bitOffset = 0;
            }
            return value;
        }

        internal void AlignToByte()
        {
            // Unread buffered bits are counted as consumed and then discarded, so the next read
            // starts at the stream's next byte.
            if (bitCount != bitOffset)
                Position += bitCount - bitOffset;
            bitCount = bitOffset = 0;
            bitBuffer = 0u;
        }

        internal void ReadBytes(byte[] buffer, int offset, int count)
        {
            int total = 0;
            int read;
            // Reads straight from the stream, ignoring the bit buffer, and stops early if the
            // stream ends.
            while (total < count && (read = stream.Read(buffer, offset + total, count - total)) > 0)
                total += read;
            Position += total << 3;
        }
    }

    /// <summary>
    /// 直前に出力したデータを保持するウィンドウ
    /// </summary>
    private sealed class OutputWindow
    {
        private byte[] buffer;
        /// <summary>
        /// Next write index in the circular buffer; totalWritten counts every byte ever written,
        /// which ReadBlock uses to bound distances.
        /// </summary>
        private int position;
        internal int size;
        internal long totalWritten;

        internal OutputWindow(int size)
        {
            this.size = size;
            buffer = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            buffer[position++] = value;
            if (position >= size)
                position = 0;
            totalWritten++;
        }

        internal void Write(byte[] data, int offset, int count)
        {
            totalWritten += count;
            // Only the last size bytes matter, so they fill the buffer from 0 in order, and
            // position 0 then marks the oldest byte.
            if (count >= size)
            {
                System.Array.Copy(data, offset + count - size, buffer, 0, size);
                position = 0;
                return;
            }

            // A write that passes the end is split into the tail part and a part that wraps to
            // index 0.
            if (position + count > size)
            {
                int firstCopyLength = size - position;
                int remainCount = position + count - size;
                System.Array.Copy(data, offset, buffer, position, firstCopyLength);
                System.Array.Copy(data, offset + firstCopyLength, buffer, 0, remainCount);
                position = remainCount;
                return;
            }

            System.Array.Copy(data, offset, buffer, position, count);
            position += count;
            if (position == size)
                position = 0;
        }

        internal byte[] GetRecent(int distance, int length)
        {
            byte[] result = new byte[length];
            // The start lies distance bytes before position; if that start is before index 0 it
            // wraps to the tail, e.g. position 10, distance 15 and length 8 take 5 bytes from
            // size-5 and then 3 bytes from index 0.
            if (position < distance)
            {
                int tail = distance - position;
                if (tail >= length)
                {
                    System.Array.Copy(buffer, size - tail, result, 0, length);
                    return result;
                }
                System.Array.Copy(buffer, size - tail, result, 0, tail);
                System.Array.Copy(buffer, 0, result, tail, length - tail);
                return result;
            }
            System.Array.Copy(buffer, position - distance, result, 0, length);
            return result;
        }
    }
}
