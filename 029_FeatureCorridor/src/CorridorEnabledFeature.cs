/*
 * Adds an on/off flag for the corridor function on top of the fade-delay layer, and sends every
 * setting write straight into memory bank 0x6406 instead of through the command bank. Reads and
 * writes are queued through QueueAction. A read of address 10 comes back to OnEnabledRead, which
 * appends one row to the Enabled table created in the constructor. Each write unlocks the bank,
 * writes one byte and locks it again.
 */
using System;
using System.Data;

using NetworkLayout;
using CommLayerInterface;
using static Utility.FeatureSet;

using FeatureGenerics;

class CorridorEnabledFeature : CorridorFadeDelayFeature
{
	#region Constants
	private const UInt16 FEATURE_MB = 25606; // = 0x6406

	// Memory bank addresses
	private const byte NORMAL_LEVEL_ADDR = 4;
	private const byte BACKGROUND_LEVEL_ADDR = 5;
	private const byte FADE_TIME_INDEX_ADDR = 6;
	private const byte PROLONG_TIME_ADDR = 7;
	private const byte ACTIVATION_TIME_ADDR = 8;
	private const byte FADE_DELAY_TIME_ADDR = 9;
	private const byte ENABLED_ADDR = 10;
	#endregion

	public CorridorEnabledFeature(CommLayer.ICommunicationManager commManager)
		: base(commManager)
	{
		// The table and its single bool column are keyed by CorridorMode.Enabled. RefreshEnabled,
		// SetEnabled and AddEnabledRow look it up by that key, so it has to be registered here.
		var table = new DataTable(CorridorMode.Enabled);
		table.Columns.Add(CorridorMode.Enabled, typeof (bool));
		FeatureData.Add(CorridorMode.Enabled, table);
	}

	#region Internal methods

	internal void RefreshEnabled(NetworkNode node)
	{
		// Emptying the table first means the screen shows no value until the queued read delivers
		// a fresh row.
		FeatureData[CorridorMode.Enabled].Clear();

		QueueAction(() => ReadEnabled(node), CorridorMode.Enabled, ReadWriteStatus.Reading, node);
	}

	internal void SetEnabled(bool enabled, NetworkNode node)
	{
		FeatureData[CorridorMode.Enabled].Clear(); // Update the screen
		QueueAction(() => WriteEnabled(enabled, node), CorridorMode.Enabled, ReadWriteStatus.Writing, node);
	}

	protected void ReadEnabled(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, OnEnabledRead, node);
	}
	#endregion

	#region Override methods
	protected void WriteEnabled(bool enabled, NetworkNode node)
	{
		// The node stores the flag as one byte: true becomes 1 and false becomes 0.
		byte value = (byte)(enabled ? 1 : 0);
		// The write sits between unlock and lock of the same bank, and the overrides below follow
		// the same three steps, so the bank is locked again after every single-byte write.
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, new byte[] { value }, node);
		LockMemoryBank(FEATURE_MB, node);
	}


	protected override void WriteFadeDelayTime(int fadeDelayTime, NetworkNode node)
	{
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, FADE_DELAY_TIME_ADDR, new byte[] { (byte)fadeDelayTime }, node);
		LockMemoryBank(FEATURE_MB, node);
	}

	protected override void ApplyNormalLevel(int normalLevel, NetworkNode node)
	{
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, NORMAL_LEVEL_ADDR, new byte[] { (byte)normalLevel }, node);
		LockMemoryBank(FEATURE_MB, node);
	}

	protected override void ApplyBackgroundLevel(int backgroundLevel, NetworkNode node)
	{
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, BACKGROUND_LEVEL_ADDR, new byte[] { (byte)backgroundLevel }, node);
		LockMemoryBank(FEATURE_MB, node);
	}

	protected override void ApplyFadeTime(int fadeTime, NetworkNode node)
	{
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, FADE_TIME_INDEX_ADDR, new byte[] { (byte)fadeTime }, node);
		LockMemoryBank(FEATURE_MB, node);
	}

	protected override void ApplyProlongTime(int prolongTime, NetworkNode node)
	{
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, PROLONG_TIME_ADDR, new byte[] { (byte)prolongTime }, node);
		LockMemoryBank(FEATURE_MB, node);
	}

	protected override void ApplyActivationTime(int activationTime, NetworkNode node)
	{
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, ACTIVATION_TIME_ADDR, new byte[] { (byte)activationTime }, node);
		LockMemoryBank(FEATURE_MB, node);
	}
	#endregion

	#region Private methods
	protected void OnEnabledRead(CommunicationMessage message)
	{
		// Replies for other banks are ignored, and within this bank only address 10 adds a row, so
		// a reply from anywhere else leaves the table empty.
		if (message.DC != FEATURE_MB)
			return;

		if (message.Addr == ENABLED_ADDR)
		{
			// Only the exact value 1 counts as enabled, so a stored 0 or 2 both read as false.
			AddEnabledRow(message.Data[0] == 0x01);
		}
	}

	protected void AddEnabledRow(bool enabled)
	{
		FeatureData[CorridorMode.Enabled].Rows.Add(enabled);
	}
	#endregion
}
