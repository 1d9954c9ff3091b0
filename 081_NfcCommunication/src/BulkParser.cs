/*
 * Parses a tag memory frame into a BulkState. The header gives a device id and a bank count, and a
 * fixed run of bytes is cut from the frame. ParseRecords copies four header bytes, then reads one
 * fixed-stride record per bank until the count is reached or a record no longer fits the data.
 * Each record becomes a MemoryBankInfo stored under a key. The casts require Header to be the
 * BulkState made by CreateState.
 */
using System.Collections.Generic;

internal class BulkParser : ExtendedParser {
	internal BulkParser() {
		MaxSectors = ResourceLoader.GetInt(23);
	}

	protected override void CreateState()
	{
		Header = new BulkState();
	}

	/// <summary>
	/// The device id is the first byte shifted left plus the second; indexes beyond the frame
	/// throw.
	/// </summary>
	protected override void ParseHeader(byte[] receivedData)
	{
		((BulkState) Header).DeviceId = (receivedData[ResourceLoader.GetInt(11)] << ResourceLoader.GetInt(2)) + receivedData[ResourceLoader.GetInt(2)];
		Header.NumberOfMemoryBanksTotal = receivedData[ResourceLoader.GetInt(1)];
	}

	protected override byte[] RemoveGraphicalEvaluationPadding(byte[] receivedData)
	{
		var withoutGraph = new List<byte>(receivedData);

		// The same loaded value is both start and count, so that many bytes are removed from that
		// index; a shorter list throws.
		withoutGraph.RemoveRange(ResourceLoader.GetInt(5), ResourceLoader.GetInt(5));

		return withoutGraph.ToArray();
	}

	protected override void ParseRecords(byte[] receivedData)
	{
		var bulkState = (BulkState) Header;

		// Four positions of this new array are filled from four frame positions and kept on the
		// state.
		var headerBytes = new byte[ResourceLoader.GetInt(5)];
		headerBytes[ResourceLoader.GetInt(6)] = receivedData[ResourceLoader.GetInt(5)];
		headerBytes[ResourceLoader.GetInt(7)] = receivedData[ResourceLoader.GetInt(8)];
		headerBytes[ResourceLoader.GetInt(9)] = receivedData[ResourceLoader.GetInt(MEMORYBANKID_OFFSET_V2)];
		headerBytes[ResourceLoader.GetInt(1)] = receivedData[ResourceLoader.GetInt(11)];
		bulkState.HeaderBytes = headerBytes;

		var memoryBankIndex = ResourceLoader.GetInt(6);

		while (memoryBankIndex < Header.NumberOfMemoryBanksTotal)
		{
			var memoryBank = new MemoryBankInfo();
			var recordOffset = memoryBankIndex * ResourceLoader.GetInt(MEMORYBANKID_OFFSET_V2);

			// The first record with an out-of-range field ends the loop; banks already added stay.
			if (!RecordFits(receivedData, recordOffset,
				ResourceLoader.GetInt(MEMORYBANKADDR_OFFSET_V2),
				ResourceLoader.GetInt(13),
				ResourceLoader.GetInt(MEMORYBANKMAJORVERSION_OFFSET_V2),
				ResourceLoader.GetInt(MEMORYBANKMINORVERSION_OFFSET_V2),
				ResourceLoader.GetInt(3)))
			{
				break;
			}

			// The key comes from one shifted byte only; no low byte is added.
			var key = (ushort)(receivedData[recordOffset + ResourceLoader.GetInt(MEMORYBANKADDR_OFFSET_V2)] << ResourceLoader.GetInt(2));

			// Offset is built the same way: one byte shifted left, plus the next.
			memoryBank.Offset = (receivedData[recordOffset + ResourceLoader.GetInt(13)] << ResourceLoader.GetInt(2)) + receivedData[recordOffset + ResourceLoader.GetInt(MEMORYBANKMAJORVERSION_OFFSET_V2)];
			memoryBank.Type = receivedData[recordOffset + ResourceLoader.GetInt(MEMORYBANKMINORVERSION_OFFSET_V2)];
			memoryBank.Id = receivedData[recordOffset + ResourceLoader.GetInt(3)];
			// Index and SlotIndex both take the loop index.
			memoryBank.Index = memoryBankIndex;
			memoryBank.SlotIndex = memoryBankIndex;

			Header.AddMemoryBank(key, memoryBank);

			memoryBankIndex += ResourceLoader.GetInt(7);
		}
	}

	/// <summary>
	/// If recordOffset plus any field offset is negative or at or past the end, this returns false.
	/// For example, length 10, offset 8, field 3 gives 11, so false; with no offsets it returns
	/// true.
	/// </summary>
	private static bool RecordFits(byte[] data, int recordOffset, params int[] fieldOffsets)
	{
		foreach (var fieldOffset in fieldOffsets)
		{
			var position = recordOffset + fieldOffset;
			if (position < 0 || position >= data.Length)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// If Header is not a BulkState, the cast throws InvalidCastException.
	/// </summary>
	protected override ResponseProcessor CreateProcessor(NfcAdapter adapter)
	{
		return new NfcDataStructureV2Handler(adapter, (BulkState) Header);
	}
}
