/*
 * Adds a fade delay setting to the corridor lighting layer. SetFadeDelayTime checks the range,
 * clears the displayed value and queues a write. RefreshFadeDelayTime clears the value and queues
 * a one-byte read of address 9 in bank 0x6406, and FadeDelayTimeCallback appends the reply as a
 * row. Both the read and the write are virtual, so a subclass can change where the value is
 * stored.
 */
using System;

using NetworkLayout;
using CommLayerInterface;
using static Utility.FeatureSet;

using FeatureGenerics;

class CorridorFadeDelayFeature : CorridorLightingFeature
{
	#region Constants
	private const UInt16 FEATURE_MB = 25606; // = 0x6406
	private const byte FADE_DELAY_TIME_ADDR = 9;

	// Command addresses
	private const byte FADE_DELAY_TIME_CMD = 5;
	private const UInt16 CONTROLS_CMD_MB = 25602; // = 0x6402
	private const byte VALUES_CMD = 0x6b; //107

	// The fade delay is written as one byte
	private const int MaxFadeDelay = 255;
	private const string FadeDelay = "0-255";
	private enum Units { Second }
	#endregion

	public CorridorFadeDelayFeature(CommLayer.ICommunicationManager commManager)
		: base(commManager)
	{
	}

	#region Internal methods

	internal void RefreshFadeDelayTime(NetworkNode node)
	{
		FeatureData[CorridorMode.FadeDelayTime].Clear();

		QueueAction(() => ReadFadeDelayTimeMB(node), CorridorMode.FadeDelayTime, ReadWriteStatus.Reading, node);
	}

	internal void SetFadeDelayTime(int fadeDelayTime, NetworkNode node)
	{
		// Values outside 0 to 255 throw before anything is cleared or queued, so the byte
		// conversion in the write never overflows; for example, 256 is rejected here.
		if (fadeDelayTime < 0 || fadeDelayTime > MaxFadeDelay) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Units.Second, FadeDelay));

		FeatureData[CorridorMode.FadeDelayTime].Clear(); // Update the screen
		QueueAction(() => WriteFadeDelayTime(fadeDelayTime, node), CorridorMode.FadeDelayTime, ReadWriteStatus.Writing, node);
	}

	protected void AddFadeDelayRow(int fadeDelayTime)
	{
		FeatureData[CorridorMode.FadeDelayTime].Rows.Add(fadeDelayTime);
	}
	#endregion

	#region Override methods
	protected virtual void ReadFadeDelayTimeMB(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, FADE_DELAY_TIME_ADDR, 1, FadeDelayTimeCallback, node);
	}

	protected virtual void WriteFadeDelayTime(int fadeDelayTime, NetworkNode node)
	{
		// Byte 0 holds the value and byte 1 holds command code 5, written to the command bank at
		// offset 0, so 30 seconds is sent as {30, 5}.
		var data = new Byte[2];
		data[1] = FADE_DELAY_TIME_CMD;
		data[0] = Convert.ToByte(fadeDelayTime);

		WriteCommandEntry(CONTROLS_CMD_MB, 0x00, data, node, true);
	}
	#endregion

	#region Private methods
	private void FadeDelayTimeCallback(CommunicationMessage message)
	{
		// The reply byte is taken as an unsigned value from 0 to 255, and the reply's bank and
		// address are not checked.
		int time = message.Data[0];
		AddFadeDelayRow(time);
	}
	#endregion
}
