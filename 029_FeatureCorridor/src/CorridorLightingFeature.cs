/*
 * Maps five corridor lighting settings onto node storage: normal level, background level, fade
 * time, prolong time and activation time. Reads take one byte each from addresses 4 to 8 of bank
 * 0x6406, with a private callback per setting that appends the byte as a row. Writes instead go
 * through a two-byte command entry in bank 0x6402. The Reset overrides form the read side of the
 * base class's setting methods, and the Apply overrides form the write side.
 */
using System;
using System.Collections.Generic;

using NetworkLayout;
using CommLayerInterface;
using static Utility.FeatureSet;

class CorridorLightingFeature : CorridorModeScript
{
	#region Constants

	/// <summary>
	/// This is the feature bank holding the current settings; the addresses below are byte offsets
	/// within it, and the command codes list the same settings in the same order.
	/// </summary>
	private const UInt16 FEATURE_MB = 25606; // = 0x6406

	// Memory bank addresses
	private const byte NORMAL_LEVEL_ADDR = 4;
	private const byte BACKGROUND_LEVEL_ADDR = 5;
	private const byte FADE_TIME_ADDR = 6;
	private const byte PROLONG_TIME_ADDR = 7;
	private const byte ACTIVATION_TIME_ADDR = 8;

	// Command addresses
	private const byte NORMAL_LVL_CMD = 0;
	private const byte BACKGROUND_LVL_CMD = 1;
	private const byte FADE_TIME_CMD = 2;
	private const byte PROLONG_TIME_CMD = 3;
	private const byte ACTIVATION_TIME_CMD = 4;
	private const UInt16 CONTROLS_CMD_MB = 25602; // = 0x6402
	private const byte VALUES_CMD = 0x6b;  // 107
	#endregion

	public CorridorLightingFeature(CommLayer.ICommunicationManager commManager)
		: base(commManager)
	{
	}

	#region Override methods
	/// <summary>
	/// Reports the feature bank alone; the command bank 0x6402 that the Apply methods write to is
	/// not listed.
	/// </summary>
	public override List<UInt16> UsedMemoryBanks()
	{
		return new List<UInt16> { FEATURE_MB };
	}

	//ReadNormalLevel
	protected override void ResetNormalLevel(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, NORMAL_LEVEL_ADDR, 1, NormalLevelCallback, node);
	}

	//ReadProlongTime
	protected override void ResetProlongTime(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, PROLONG_TIME_ADDR, 1, ProlongTimeCallback, node);
	}

	//ReadActivationTime
	protected override void ResetActivationTime(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, ACTIVATION_TIME_ADDR, 1, ActivationTimeCallback, node);
	}

	//ReadBackgroundLevel
	protected override void ResetBackgroundLevel(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, BACKGROUND_LEVEL_ADDR, 1, BackgroundLevelCallback, node);
	}

	//ReadFadeTime
	protected override void ResetFadeTime(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, FADE_TIME_ADDR, 1, FadeTimeCallback, node);
	}

	//WriteNormalLevel
	protected override void ApplyNormalLevel(int normalLevel, NetworkNode node)
	{
		// Byte 0 carries the value and byte 1 the command code, sent to offset 0 of the command
		// bank, so a normal level of 80 is sent as {80, 0}. Convert.ToByte throws
		// OverflowException for values below 0 or above 255.
		var data = new Byte[2];
		data[1] = NORMAL_LVL_CMD;
		data[0] = Convert.ToByte(normalLevel);

		WriteCommandEntry(CONTROLS_CMD_MB, 0x00, data, node, true);
	}

	//WriteBackgroundLevel
	protected override void ApplyBackgroundLevel(int backgroundLevel, NetworkNode node)
	{
		var data = new Byte[2];
		data[1] = BACKGROUND_LVL_CMD;
		data[0] = Convert.ToByte(backgroundLevel);

		WriteCommandEntry(CONTROLS_CMD_MB, 0x00, data, node, true);
	}

	//Write Fadetime
	protected override void ApplyFadeTime(int fadeTime, NetworkNode node)
	{
		var data = new Byte[2];
		data[1] = FADE_TIME_CMD;
		data[0] = Convert.ToByte(fadeTime);

		WriteCommandEntry(CONTROLS_CMD_MB, 0x00, data, node, true);
	}

	//WriteProlongTime
	protected override void ApplyProlongTime(int prolongTime, NetworkNode node)
	{
		var data = new Byte[2];
		data[1] = PROLONG_TIME_CMD;
		data[0] = Convert.ToByte(prolongTime);

		WriteCommandEntry(CONTROLS_CMD_MB, 0x00, data, node, true);
	}

	//WriteActivationTime
	protected override void ApplyActivationTime(int activationTime, NetworkNode node)
	{
		var data = new Byte[2];
		data[1] = ACTIVATION_TIME_CMD;
		// Activation time 10 is sent as {10, 4}; the other Apply methods differ only in the code
		// in byte 1.
		data[0] = Convert.ToByte(activationTime);

		WriteCommandEntry(CONTROLS_CMD_MB, 0x00, data, node, true);
	}
	#endregion

	#region Private methods
	// Callback from ReadMemoryBank in ResetNormalLevel
	private void NormalLevelCallback(CommunicationMessage message)
	{
		// The single reply byte becomes an int from 0 to 255, and the reply's bank and address are
		// not checked; the same holds for the four callbacks below.
		int level = message.Data[0];
		AddNormalLevelRow(level);
	}

	// Callback from ReadMemoryBank in ReadProlongTime
	private void ProlongTimeCallback(CommunicationMessage message)
	{
		int time = message.Data[0];
		AddProlongTimeRow(time);
	}

	// Callback from ReadMemoryBank in ResetActivationTime
	private void ActivationTimeCallback(CommunicationMessage message)
	{
		int time = message.Data[0];
		AddActivationTimeRow(time);
	}

	// Callback from ReadMemoryBank in ResetBackgroundLevel
	private void BackgroundLevelCallback(CommunicationMessage message)
	{
		int level = message.Data[0];
		AddBackgroundLevelRow(level);
	}

	// Callback from ReadMemoryBank in ReadFadeTime
	private void FadeTimeCallback(CommunicationMessage message)
	{
		int time = message.Data[0];
		AddFadeTimeRow(time);
	}

	#endregion
}
