/*
 * Moves the dimming-value writes and the enable flag to direct access on the AmpDimming bank,
 * while keeping the base class's queuing and value reading. Each write sequence is wrapped in
 * UnlockMemoryBank and LockMemoryBank, and the enable flag is read and written at offset 0x1A of
 * that bank.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;


class ExtendedAmpDimFeature : AmpDimFeature
{
	internal ExtendedAmpDimFeature(ICommunicationManager commManager)
		: base(commManager)
	{

	}

	protected override void WriteValuesToDevice(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node)
	{
		int stopLevelPermille = stopLevel * 100;

		UnlockMemoryBank((ushort)Action.Enum.AmpDimming, node);
		WriteMemoryBank((ushort)Action.Enum.AmpDimming, 0x04, Utility.Conversion.ToBigEndianByteArray((ushort)(startVoltage)), node);
		WriteMemoryBank((ushort)Action.Enum.AmpDimming, 0x06, Utility.Conversion.ToBigEndianByteArray((ushort)stopVoltage), node);
		// Levels are scaled by 100 and cast to ushort, so 100 % is written at 0x08 as 10000 in two
		// big-endian bytes.
		WriteMemoryBank((ushort)Action.Enum.AmpDimming, 0x08, Utility.Conversion.ToBigEndianByteArray((ushort)(startlevel * 100)), node);
		WriteMemoryBank((ushort)Action.Enum.AmpDimming, 0x0A, Utility.Conversion.ToBigEndianByteArray((ushort)(stopLevelPermille)), node);
		LockMemoryBank((ushort)Action.Enum.AmpDimming, node);
	}

	protected override void BuildEnableCommand(bool enabled, NetworkNode node)
	{
		UnlockMemoryBank((ushort)Action.Enum.AmpDimming, node);
		WriteMemoryBank((ushort)Action.Enum.AmpDimming, 0x1A, new byte[1] { Utility.Conversion.ToByte(enabled) }, node);
		LockMemoryBank((ushort)Action.Enum.AmpDimming, node);
	}

	protected override void ReadLevelBank(NetworkNode node)
	{
		ReadMemoryBank((ushort)Action.Enum.AmpDimming, 0x1A, 0x01, ParseEnabledMessage, node);
	}

	protected override void ParseEnabledMessage(CommLayerInterface.CommunicationMessage message)
	{
		// Any nonzero byte counts as enabled, whereas the base parser tests only bit 0.
		bool enabled = System.Convert.ToBoolean(message.Data[0]);
		AddEnabledRow(enabled);
	}
}
