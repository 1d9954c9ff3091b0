/*
 * Decompresses a deflate-style bit stream into an output stream. Inflater.Decompress pulls
 * 4096-byte chunks from InflaterStream, which reads block headers through BitReader and then
 * either copies stored bytes or decodes Huffman symbols into literals and back-references. Every
 * output byte is also written to OutputWindow, a circular buffer that back-references copy earlier
 * output from. IntBuffer is a growable int array, and HuffmanNode and HuffmanPair hold the
 * decoding trees.
 */
using System;
using System.IO;

/// <summary>
/// Hold Dynaic (flexible size) array of Int32
/// </summary>
internal class IntBuffer
{
	private int[] items;
	private int count;

	/// <summary>
	/// Constructor
	/// </summary>
	public IntBuffer()
	{
		items = new int[16];
	}

	/// <summary>
	/// Add an Int32 to the array
	/// </summary>
	/// <returns>Position of added Int32</returns>
	public int Add(int value)
	{
		// Capacity doubles when full, so the 17th Add copies 16 items into a 32-slot array.
		if (count == this.items.Length)
		{
			int[] newarr = new int[count * 2];
			Array.Copy(this.items, 0, newarr, 0, count);
			items = newarr;
		}
		items[count] = value;
		// Returns the index before incrementing, so the first Add returns 0.
		return count++;
	}

	/// <summary>
	/// Get Int32 by position in the array
	/// </summary>
	public int this[int index]
	{
		get { return items[index]; }
	}

	/// <summary>
	/// Returns a copy of Int32 array
	/// </summary>
	public int[] ToArray()
	{
		// Copies only the used slots, not the spare capacity.
		int[] ret = new int[count];
		Array.Copy(this.items, 0, ret, 0, count);
		return ret;
	}

	/// <summary>
	/// nr of data stored in the array
	/// </summary>
	public int Count
	{
		get
		{
			return this.count;
		}
	}
}

/// <summary>
/// A leaf carries a symbol, and an inner node branches on one bit: DecodeSymbol goes right on 1 and
/// left on 0.
/// </summary>
internal sealed class HuffmanNode
{
	internal bool isLeaf;
	internal ushort symbol;
	internal HuffmanNode left;
	internal HuffmanNode right;
}

/// <summary>
/// DecodeSymbol walks first for literal/length symbols, while DecodeDistance walks second for
/// distance codes.
/// </summary>
internal sealed class HuffmanPair
{
	internal HuffmanNode first;
	internal HuffmanNode second;
}

internal sealed class Inflater
{
	public static void Decompress(Stream input, Stream output)
	{
		byte[] buffer = new byte[4096];
		InflaterStream inflater = new InflaterStream(input);
		int read;
		// Read returns 0 only once the last block has been fully output.
		while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
		{
			output.Write(buffer, 0, read);
		}
	}

	public sealed class InflaterStream
	{
		private BitReader reader;
		private HuffmanPair trees;
		private bool lastBlock;
		private int storedRemaining;
		private long blockStart;
		private long blockEnd;
		private bool endOfStream;
		private int copyLength;
		private bool endOfBlock;
		/// <summary>
		/// Holds the most recent output bytes, which back-references copy from.
		/// </summary>
		private OutputWindow window = new OutputWindow(32769);
		/// <summary>
		/// A value of -1 means no block is active, so Read loads the next header before inflating.
		/// </summary>
		private int blockType = -1;
		/// <summary>
		/// A match can be longer than the caller's remaining buffer space; copyLength keeps the
		/// leftover so the next call finishes it.
		/// </summary>
		private int copyDistance = -1;

		public InflaterStream(Stream stream)
		{
			this.reader = new BitReader(stream);
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0 || endOfStream)
			{
				return 0;
			}

			int totalBytesRead = 0;
			while (totalBytesRead < count)
			{
				// ReadBlockHeader returns false only after the last block's header has already
				// been read.
				while (blockType < 0 && !endOfStream)
				{
					endOfStream = !ReadBlockHeader();
				}
				if (endOfStream)
				{
					break;
				}

				// A zero result means the current block has nothing more to give, so blockType is
				// reset and the next header is read.
				int n = InflateBlock(buffer, offset + totalBytesRead, count - totalBytesRead);
				if (n > 0)
				{
					totalBytesRead += n;
				}
				else
				{
					blockType = -1;
				}
			}
			return totalBytesRead;
		}

		private bool ReadBlockHeader()
		{
			if (lastBlock)
			{
				return false;
			}

			blockStart = reader.bitPosition;
			// The final-block flag is read before the type, so once this block is consumed the
			// next header read ends the stream.
			lastBlock = reader.ReadBits(1) > 0;
			blockType = reader.ReadBits(4);

			if (blockType == 12)
			{
				// Stored
				reader.AlignToByte();
				storedRemaining = reader.ReadBits(16) ^ 11691;
				trees = null;
				// Marking endOfBlock keeps the Huffman branch of InflateBlock from running on a
				// stored block.
				endOfBlock = true;
			}
			else if (blockType == 1)
			{
				// Fixed
				storedRemaining = 0;
				trees = DeflateTables.FixedTables;
				endOfBlock = false;
			}
			else if (blockType == 3)
			{
				// Dynamic
				IntPair[] literalLengths, distanceLengths;
				ReadDynamicTables(reader, out literalLengths, out distanceLengths);
				storedRemaining = 0;
				trees = DeflateTables.BuildTables(literalLengths, distanceLengths);
				endOfBlock = false;
			}

			blockEnd = reader.bitPosition;
			return true;
		}

		private int InflateBlock(byte[] buffer, int offset, int count)
		{
			int start = offset;

			if (blockType == 12)
			{
				if (storedRemaining > 0)
				{
					// Read remaining bytes from block.
					int length = Math.Min(count, storedRemaining);
					// The byte count actually returned by the stream is taken from the bit position,
					// so a short read lowers storedRemaining only by what arrived.
					long before = reader.bitPosition;
					// Stored bytes go straight from the stream into the caller's buffer, and then
					// into the window so later blocks can refer back to them.
					reader.ReadBytes(buffer, offset, length);
					length = (int)((reader.bitPosition - before) >> 3);
					// Without this throw, a zero-byte read would return 0 and Read would treat the
					// stored block as finished.
					if (length <= 0)
					{
						throw new InvalidDataException("Unexpected end of stream.");
					}
					window.WriteBytes(buffer, offset, length);
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!endOfBlock)
			{
				// A match cut short by the previous call is finished before any new symbol is
				// decoded.
				if (copyLength > 0)
				{
					CopyPendingMatch(buffer, ref offset, ref count);
				}

				while (count > 0)
				{
					// Decode literal, length, or end-of-block code.
					int symbol = DecodeSymbol(reader, trees.first);
					// Symbol 256 ends the block; endOfBlock stays set, so later calls return 0 and
					// Read moves to the next header.
					endOfBlock = symbol == 256;
					if (endOfBlock)
					{
						break;
					}

					if (symbol < 256)
					{
						buffer[offset++] = (byte)symbol;
						window.WriteByte((byte)symbol);
						count -= 1;
					}
					else if (symbol <= 285)
					{
						int length = DecodeLength(reader, symbol);
						copyDistance = DecodeDistance(reader, trees.second);
						// A distance may not reach before the first byte ever written: after 5
						// output bytes, a distance of 6 throws.
						if (copyDistance <= 0 || copyDistance > window.size || copyDistance > window.totalWritten)
						{
							throw new InvalidDataException("Invalid distance.");
						}
						copyLength = length;
						CopyPendingMatch(buffer, ref offset, ref count);
					}
				}
			}

			blockEnd = reader.bitPosition;
			return offset - start;
		}

		/// <summary>
		/// Copies min(copyLength, count) bytes. The chunk is at most copyDistance long, so an
		/// overlapping match repeats it: with distance 2, length 5 and a window ending "ab", this
		/// writes "ab", "ab", then "a".
		/// </summary>
		private void CopyPendingMatch(byte[] buffer, ref int offset, ref int count)
		{
			int length = Math.Min(copyLength, count);
			byte[] chunk = window.GetLastBytes(copyDistance, Math.Min(length, copyDistance));
			count -= length;
			copyLength -= length;

			while (length > chunk.Length)
			{
				Array.Copy(chunk, 0, buffer, offset, chunk.Length);
				offset += chunk.Length;
				length -= chunk.Length;
				window.WriteBytes(chunk, 0, chunk.Length);
			}

			Array.Copy(chunk, 0, buffer, offset, length);
			offset += length;
			window.WriteBytes(chunk, 0, length);
		}

		/// <summary>
		/// Returns false when the stream ends before count bytes were discarded.
		/// </summary>
		public bool Skip(int count)
		{
			byte[] buffer = new byte[1024];
			int n;
			while (count > 0 && (n = this.Read(buffer, 0, Math.Min(1024, count))) > 0)
			{
				count -= n;
			}
			return count <= 0;
		}

		public void Drain()
		{
			byte[] buffer = new byte[1024];
			while (this.Read(buffer, 0, 1024) > 0)
			{
			}
		}

		private static int DecodeSymbol(BitReader reader, HuffmanNode node)
		{
			// Each loop step consumes one bit; a missing child means the bit pattern has no code,
			// so it throws.
			while (node != null && !node.isLeaf)
			{
				node = reader.ReadBits(1) > 0 ? node.right : node.left;
			}
			if (node == null)
			{
				throw new InvalidDataException("Invalid Huffman code.");
			}
			return node.symbol;
		}

		private static int DecodeLength(BitReader reader, int symbol)
		{
			int length, extraBits;
			DeflateTables.GetLengthInfo(symbol, out length, out extraBits);
			if (extraBits > 0)
			{
				// Extra bits are added as an unsigned value above the base length taken from the
				// table.
				return length + reader.ReadBits(extraBits);
			}
			return length;
		}

		private static int DecodeDistance(BitReader reader, HuffmanNode tree)
		{
			int code = DecodeSymbol(reader, tree);
			int distance = DeflateTables.DistanceBase[code];
			int extraBits = DeflateTables.DistanceExtraBits[code];
			if (extraBits <= 0)
			{
				return distance;
			}
			return distance + reader.ReadBits(extraBits);
		}

		private void ReadDynamicTables(BitReader reader, out IntPair[] literalLengths, out IntPair[] distanceLengths)
		{
			// For example, a raw 5-bit value of 29 gives 286 literal/length codes.
			int literalCount = reader.ReadBits(5) + 257;
			int distanceCount = reader.ReadBits(5) + 1;
			int codeLengthCount = reader.ReadBits(4) + 4;
			int[] order = DeflateTables.CodeLengthOrder;
			int[] codeLengthLengths = new int[19];

			// Put each bit length into the table according to the specific order.
			for (int i = 0; i < codeLengthCount; i++)
			{
				// Code-length lengths arrive in the permuted order of CodeLengthOrder, and entries
				// not sent stay 0.
				codeLengthLengths[order[i]] = reader.ReadBits(3);
			}

			HuffmanNode codeLengthTree = DeflateTables.BuildTree(DeflateTables.ToCodeEntries(codeLengthLengths));
			// Literal and distance lengths are read as one run, so a repeat may cross the
			// boundary, and the run is then split at literalCount.
			int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

			literalLengths = new IntPair[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literalLengths[i].SecondValue = lengths[i];
			}
			DeflateTables.AssignCodes(literalLengths);

			distanceLengths = new IntPair[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				distanceLengths[i].SecondValue = lengths[i + literalCount];
			}
			DeflateTables.AssignCodes(distanceLengths);
		}

		private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int total)
		{
			int[] lengths = new int[total];
			int index = 0;
			while (index < total)
			{
				int symbol = DecodeSymbol(reader, tree);
				// Symbols 0–15 are lengths themselves, and 16–18 are repeat codes; zeros need no
				// writing because the array starts zeroed.
				if (symbol < 16)
				{
					lengths[index] = symbol;
				}
				else if (symbol == 16)
				{
					// repeat previous bit length 3-6 times
					int repeat = reader.ReadBits(2) + 3;
					// Symbol 16 at index 0 has no previous length to copy, and any repeat running
					// past total throws.
					if (index == 0 || index + repeat > total)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					for (int i = 0; i < repeat; i++)
					{
						lengths[index + i] = lengths[index - 1];
					}
					index += repeat - 1;
				}
				else if (symbol == 17)
				{
					// repeat a zero length 3-10 times
					int repeat = reader.ReadBits(3) + 3;
					if (index + repeat > total)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					// The loop's index++ supplies the last step: at index 10, a repeat of 5 leaves
					// index at 15.
					index += repeat - 1;
				}
				else if (symbol == 18)
				{
					// repeat a zero length 11-138 times
					int repeat = reader.ReadBits(7) + 11;
					if (index + repeat > total)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					index += repeat - 1;
				}
				index++;
			}
			return lengths;
		}
	}

	/// <summary>
	/// Reads bits least-significant first; bitPosition counts every bit consumed, including those
	/// dropped by alignment.
	/// </summary>
	private sealed class BitReader
	{
		private uint bitBuffer;
		private int bitsConsumed;
		private int bitsAvailable;
		private Stream stream;
		internal long bitPosition;

		internal BitReader(Stream s)
		{
			this.stream = s;
		}

		internal int ReadBits(int bits)
		{
			bitPosition += bits;

			// We need more data.
			int moredata = bits - (bitsAvailable - bitsConsumed);
			while (moredata > 0)
			{
				// At end of stream ReadByte gives -1, and the checked cast throws
				// OverflowException instead of shifting in ones.
				bitBuffer = bitBuffer | checked((uint)this.stream.ReadByte()) << bitsAvailable;
				// 8 bits added
				bitsAvailable += 8;
				moredata -= 8;
			}

			// Get the (bits) low bits of the bitbuffer.
			int ret = (int)(bitBuffer >> bitsConsumed) & ((1 << bits) - 1);
			// remove them.
			bitsConsumed += bits;

			if (bitsAvailable == bitsConsumed) // empty
			{
				bitsAvailable = bitsConsumed = 0;
				bitBuffer = 0u;
				return ret;
			}

			// Shifting out consumed bits once there are 8 or more keeps bitsConsumed below 8
			// between calls.
			if (bitsConsumed >= 8) // at least 8 bits can be removed.
			{
				bitBuffer >>= bitsConsumed;
				bitsAvailable -= bitsConsumed;
				bitsConsumed = 0;
			}

			return ret;
		}

		/// <summary>
		/// Drops any buffered bits and counts them as consumed, so the next read starts at a fresh
		/// byte from the stream.
		/// </summary>
		internal void AlignToByte()
		{
			if (bitsAvailable != bitsConsumed)
			{
				this.bitPosition += this.bitsAvailable - this.bitsConsumed;
			}
			bitsAvailable = bitsConsumed = 0;
			bitBuffer = 0u;
		}

		/// <summary>
		/// Bypasses the bit buffer, so it lines up only right after AlignToByte; bitPosition grows
		/// by 8 for each byte actually read.
		/// </summary>
		internal void ReadBytes(byte[] b, int o, int l)
		{
			int nRead = this.stream.Read(b, o, l);
			this.bitPosition += nRead << 3;
		}
	}

	/// <summary>
	/// A circular buffer where position is the next write index; totalWritten counts every byte
	/// ever written and is used to reject distances that reach too far.
	/// </summary>
	private sealed class OutputWindow
	{
		private byte[] buffer;
		private int position; // current insert position
		internal int size; // length
		internal long totalWritten;

		internal OutputWindow(int length)
		{
			this.size = length;
			buffer = new byte[length];
		}

		internal void WriteByte(byte d)
		{
			buffer[position++] = d;
			if (position >= size)
			{
				// reset at end of window buffer.
				position = 0;
			}
			totalWritten++;
		}

		internal void WriteBytes(byte[] b, int offset, int count)
		{
			totalWritten += count;

			if (count >= size)
			{
				// Only the last part of the data fits into the window.
				Array.Copy(b, offset + count - size, buffer, 0, size);
				position = 0;
				return;
			}

			// With size 10, position 8 and count 5, this writes 2 bytes at the end and 3 at the
			// start, leaving position at 3.
			if (position + count > size)
			{
				// Fill up to the end of buffer, then continue at the beginning.
				int v = size - position;
				int rest = position + count - size;
				Array.Copy(b, offset, buffer, position, v);
				Array.Copy(b, offset + v, buffer, 0, rest);
				position = rest;
				return;
			}

			Array.Copy(b, offset, buffer, position, count);
			position += count;
			if (position == size)
			{
				// reset at end of buffer
				position = 0;
			}
		}

		/// <summary>
		/// Returns length bytes starting lookback bytes before position. With size 10, position 3,
		/// lookback 5 and length 4, v is 2: bytes 8–9 come first, then bytes 0–1.
		/// </summary>
		internal byte[] GetLastBytes(int lookback, int length)
		{
			byte[] r = new byte[length]; //The array we put all the data in

			if (position >= lookback)
			{
				Array.Copy(buffer, position - lookback, r, 0, length);
				return r;
			}

			// The lookback goes past the beginning, so start at the end of the buffer.
			int v = lookback - position;
			if (v >= length)
			{
				Array.Copy(buffer, size - v, r, 0, length);
				return r;
			}

			// We need all of the end of buffer, then the data from the start of the buffer.
			Array.Copy(buffer, size - v, r, 0, v);
			Array.Copy(buffer, 0, r, v, length - v);
			return r;
		}
	}
}
