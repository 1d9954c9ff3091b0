/*
 * Reads and writes ambient-dependent dimming settings on a network node. Each entry point clears
 * the FeatureData table it feeds, then passes a lambda to QueueAction along with that table's key,
 * a read or write status and the node, so no device traffic happens at call time. Queued reads
 * call ReadMemoryBank with a parser callback that decodes big-endian bytes into table rows. Queued
 * writes pack values into byte arrays sent with WriteCommandEntry, and the protected virtual
 * methods let a subclass use another memory layout.
 */
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using Utility;

internal class AmpDimFeature : AmpDimScriptBase
{
	internal AmpDimFeature(ICommunicationManager commManager) :
		base(commManager)
	{
		// The Enabled table has a single bool column, which AddEnabledRow relies on when it adds a
		// row from one value.
		DataTable AmpDimEnabledTable = new DataTable(FeatureSet.AmpDim.Enabled);
		AmpDimEnabledTable.Columns.Add(FeatureSet.AmpDim.Enabled, typeof(bool));
		FeatureData.Add(FeatureSet.AmpDim.Enabled, AmpDimEnabledTable);
	}

	public override List<ushort> UsedMemoryBanks()
	{
		return new List<ushort> { (ushort)Action.Enum.AmpDimming };
	}

	internal override void ReadValues(NetworkNode node)
	{
		// The table is cleared before the read is queued, so it stays empty until the parser adds
		// the row from the response.
		FeatureData[FeatureSet.AmpDim.Values].Clear();
		QueueAction(() => ReadValuesFromDevice(node), FeatureSet.AmpDim.Values, ReadWriteStatus.Read, node);
	}

	internal void ReadEnabled(NetworkNode node)
	{
		FeatureData[FeatureSet.AmpDim.Enabled].Clear();
		QueueAction(() => ReadLevelBank(node), FeatureSet.AmpDim.Enabled, ReadWriteStatus.Read, node);
	}


	internal override void WriteValues(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node)
	{
		// Every argument is range-checked before anything is cleared or queued, so a rejected call
		// leaves the Values table and the queue unchanged.
		if (startVoltage < 0 || startVoltage > 5000)
		{
			throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Ambient Voltage", "0 - 5000 mV"));
		}
		else if (stopVoltage < 1000 || stopVoltage > 4000)
		{
			throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Darkest Voltage", "1000 - 4000 mV"));
		}
		else if (startlevel > 100 || startlevel < 0)
		{
			throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Lumen Level at dusk", "1 - 100 %"));
		}
		else if (stopLevel > 100 || stopLevel < 0)
		{
			throw new System.ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Lumen Level at dawn", "1 - 100 %"));
		}
		FeatureData[FeatureSet.AmpDim.Values].Clear();
		QueueAction(() => WriteValuesToDevice(startVoltage, stopVoltage, startlevel, stopLevel, node), FeatureSet.AmpDim.Values, ReadWriteStatus.Write, node);
	}
	internal void WriteEnabled(bool enabled, NetworkNode node)
	{
		FeatureData[FeatureSet.AmpDim.Enabled].Clear();
		QueueAction(() => BuildEnableCommand(enabled, node), FeatureSet.AmpDim.Enabled, ReadWriteStatus.Write, node);
	}

	#region Ambient dependent dimming
	protected override void ReadValuesFromDevice(NetworkNode node)
	{
		// This reads eight bytes from offset 0x04 of the AmpDimming bank, which
		// ParseAmpDimPowerLevelHardware decodes as four big-endian 16-bit values.
		ReadMemoryBank((ushort)Action.Enum.AmpDimming, 0x04, 0x08, ParseAmpDimPowerLevelHardware, node);
	}
	protected virtual void ReadLevelBank(NetworkNode node)
	{
		ReadMemoryBank((ushort)Action.Enum.AmpDimCompFunc, 0x07, 0x01, ParseEnabledMessage, node);
	}

	protected override void WriteValuesToDevice(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node)
	{
		// Percent levels are multiplied by 100 before encoding, so 0-100 maps to 0-10000, which
		// still fits in the 16-bit slots below.
		int startLevelValue = startlevel * 100;
		byte[] dataValue = new byte[8];

		int stopLevelValue = stopLevel * 100;

		// The order is stop level, start level, stop voltage, then start voltage, each high byte
		// first; for example, stopLevel 50 gives 5000 = 0x1388, which is stored as 0x13 then 0x88.
		dataValue[0] = (byte)((stopLevelValue >> 8) & 0xFF);
		dataValue[1] = (byte)(stopLevelValue & 0xFF);

		dataValue[2] = (byte)((startLevelValue >> 8) & 0xFF);
		dataValue[3] = (byte)(startLevelValue & 0xFF);

		dataValue[4] = (byte)((stopVoltage >> 8) & 0xFF);
		dataValue[5] = (byte)(stopVoltage & 0xFF);

		dataValue[6] = (byte)((startVoltage >> 8) & 0xFF);
		dataValue[7] = (byte)(startVoltage & 0xFF);

		WriteCommandEntry((ushort)Action.Enum.AmpDimCompFunc, 0x04, dataValue, node, true);
	}

	// 0x01 sets the ambient dimming function. 0x00 reverts it to normal operation
	protected virtual void BuildEnableCommand(bool enabled, NetworkNode node)
	{
		byte[] DataValue = new byte[2];
		// Byte 1 is fixed at 0x07, and byte 0 carries the flag: 1 for enabled, 0 for disabled.
		DataValue[1] = 0x07;
		DataValue[0] = (byte)(!enabled ? 0 : 1);
		WriteCommandEntry((ushort)Action.Enum.AmpDimCompFunc, 0x02, DataValue, node, true);
	}

	#endregion Ambient dependent dimming

	protected void AddEnabledRow(bool enabled)
	{
		FeatureData[FeatureSet.AmpDim.Enabled].Rows.Add(enabled);
	}

	#region Inbound parsers
	protected virtual void ParseEnabledMessage(CommLayerInterface.CommunicationMessage message)
	{
		// Only bit 0 of the first byte counts, so 0x03 reads as enabled and 0x02 as disabled.
		bool enabled = (message.Data[0] & 0x01) > 0;
		AddEnabledRow(enabled);
	}

	private void ParseAmpDimPowerLevelHardware(CommLayerInterface.CommunicationMessage message)
	{
		var percentLevel = (message.Data[0] << 8) + message.Data[1];
		var percentStopLevel = (message.Data[2] << 8) + message.Data[3];
		// The voltage fields use integer division by 100, so 3050 becomes 30, while the two level
		// fields are passed on unscaled.
		var ambientVoltage = ((message.Data[4] << 8) + message.Data[5]) / 100;
		var darkestVoltage = ((message.Data[6] << 8) + message.Data[7]) / 100;
		AddValueRow(percentLevel, percentStopLevel, ambientVoltage, darkestVoltage);
	}
	#endregion Inbound parsers
}
