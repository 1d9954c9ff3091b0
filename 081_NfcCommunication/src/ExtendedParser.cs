/// <summary>
/// Parses a tag memory frame into an IdSource state for the V1 handler. ParseExtendedFlags copies
/// three single bytes into the state's flags. ParseHeader builds the device id from two bytes, one
/// shifted left and added to the other, and reads the bank count from one byte. Padding removal and
/// frame preparation return the array unchanged. ParseRecords walks bank indexes from a loaded
/// start, reading one fixed-stride record per bank. It stops at the first record whose fields would
/// fall outside the frame and stores each MemoryBankInfo under a two-byte key. CreateProcessor
/// requires Header to be the IdSource made by CreateState.
/// </summary>
internal class ExtendedParser : TagMemoryParser {
	internal ExtendedParser() {
		MaxSectors = ResourceLoader.GetInt(28);
	}

	protected override void CreateState()
	{
		Header = new IdSource();
	}

	protected override void ParseExtendedFlags(byte[] receivedData)
	{
		Header.ExtendedFlag1 = receivedData[ResourceLoader.GetInt(6)];
		Header.ExtendedFlag2 = receivedData[ResourceLoader.GetInt(7)];
		Header.ExtendedFlag3 = receivedData[ResourceLoader.GetInt(9)];
	}

	protected override void ParseHeader(byte[] receivedData)
	{
		((IdSource) Header).DeviceId = (receivedData[ResourceLoader.GetInt(1)] << ResourceLoader.GetInt(2)) + receivedData[ResourceLoader.GetInt(5)];
		Header.NumberOfMemoryBanksTotal = receivedData[ResourceLoader.GetInt(8)];
	}

	protected override byte[] RemoveGraphicalEvaluationPadding(byte[] receivedData)
	{
		return receivedData;
	}

	protected override byte[] PrepareFrame(byte[] receivedData, int maxNumberOfSector1Mbs)
	{
		return receivedData;
	}

	protected override void ParseRecords(byte[] receivedData)
	{
		var memoryBankIndex = ResourceLoader.GetInt(6);

		while (memoryBankIndex < Header.NumberOfMemoryBanksTotal)
		{
			var memoryBank = new MemoryBankInfo();
			var recordOffset = memoryBankIndex * ResourceLoader.GetInt(MEMORYBANKMAJORVERSION_OFFSET_V1);

			if (!RecordFits(receivedData, recordOffset,
				ResourceLoader.GetInt(MEMORYBANKMAJORVERSION_OFFSET_V1),
				ResourceLoader.GetInt(MEMORYBANKMINORVERSION_OFFSET_V1),
				ResourceLoader.GetInt(2),
				ResourceLoader.GetInt(4),
				ResourceLoader.GetInt(12),
				ResourceLoader.GetInt(16)))
			{
				break;
			}

			var keyHigh = receivedData[recordOffset + ResourceLoader.GetInt(MEMORYBANKMAJORVERSION_OFFSET_V1)];
			var keyLow = receivedData[recordOffset + ResourceLoader.GetInt(MEMORYBANKMINORVERSION_OFFSET_V1)];
			var key = (ushort)((keyHigh << ResourceLoader.GetInt(2)) + keyLow);

			memoryBank.Offset = (receivedData[recordOffset + ResourceLoader.GetInt(2)] << ResourceLoader.GetInt(2)) + receivedData[recordOffset + ResourceLoader.GetInt(4)];
			memoryBank.Type = receivedData[recordOffset + ResourceLoader.GetInt(12)];
			memoryBank.Id = receivedData[recordOffset + ResourceLoader.GetInt(16)];
			memoryBank.Index = memoryBankIndex;
			memoryBank.SlotIndex = memoryBankIndex;

			Header.AddMemoryBank(key, memoryBank);

			memoryBankIndex += ResourceLoader.GetInt(7);
		}
	}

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

	protected override ResponseProcessor CreateProcessor(NfcAdapter adapter)
	{
		return new NfcDataStructureV1Handler(adapter, (IdSource) Header);
	}
}
