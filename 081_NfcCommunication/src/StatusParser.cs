/// <summary>
/// Reads the bank count and two masked status bytes into an ExtendedState, without a device id, and
/// passes that state to the V4 handler. The status fields are set only when Header really is an
/// ExtendedState.
/// </summary>
internal class StatusParser : BasicParser {
	internal StatusParser() {
		MaxSectors = ResourceLoader.GetInt(0);
	}

	protected override void CreateState()
	{
		Header = new ExtendedState();
	}

	protected override void ParseHeader(byte[] receivedData)
	{
		Header.NumberOfMemoryBanksTotal = receivedData[ResourceLoader.GetInt(1)];

		var extendedState = Header as ExtendedState;
		if (extendedState == null)
		{
			return;
		}

		extendedState.PrimaryStatus = receivedData[ResourceLoader.GetInt(2)] & ResourceLoader.GetInt(3);
		extendedState.SecondaryStatus = receivedData[ResourceLoader.GetInt(4)] & ResourceLoader.GetInt(3);
	}

	protected override ResponseProcessor CreateProcessor(NfcAdapter adapter)
	{
		return new NfcDataStructureV4Handler(adapter, (ExtendedState) Header);
	}
}
