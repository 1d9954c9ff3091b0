/*
 * Extends StatusParser with a TrimmedState, a BlockSize, and a frame trim used when the bank count
 * exceeds the given limit.
 */
using System.Linq;

internal class TrimmingParser : StatusParser {
	internal TrimmingParser() {
		MaxSectors = ResourceLoader.GetInt(0);
		BlockSize = ResourceLoader.GetInt(MEMORYBANK_PROPERTIES_OFFSET_V5);
	}

	protected override void CreateState()
	{
		Header = new TrimmedState();
	}

	protected override byte[] PrepareFrame(byte[] receivedData, int maxNumberOfSector1Mbs)
	{
		// Take plus Skip drops the bytes between the two loaded positions; at or below the limit,
		// the frame is unchanged.
		if (Header.NumberOfMemoryBanksTotal > maxNumberOfSector1Mbs)
		{
			return receivedData.Take(ResourceLoader.GetInt(20)).Concat(receivedData.Skip(ResourceLoader.GetInt(21))).ToArray();
		}
		else
		{
			return receivedData;
		}
	}

	protected override ResponseProcessor CreateProcessor(NfcAdapter adapter) {
		return new NfcDataStructureV5Handler(adapter, (TrimmedState) Header);
	}
}
