/// <summary>
/// Reuses BulkParser's frame parsing, keeps its state in a LengthSource, and hands that state to a
/// BasicProcessor.
/// </summary>
internal class BasicParser : BulkParser {
	internal BasicParser() {
		MaxSectors = ResourceLoader.GetInt(23);
	}

	protected override void CreateState()
	{
		Header = new LengthSource();
	}

	protected override ResponseProcessor CreateProcessor(NfcAdapter adapter) {
		return new BasicProcessor(adapter, (LengthSource) Header);
	}
}
