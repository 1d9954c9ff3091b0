/*
 * Reads and writes one memory bank of a network node and turns each message received from a read
 * into a row of the feature's Values table. A read passes SendMessage as the callback for incoming
 * data. A write unlocks, writes and then locks that same bank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using FeatureResetModulesValuesCommand;

internal class ResetModulesValuesBank : ResetModulesValuesScriptBase
{
	public ResetModulesValuesBank(ICommunicationManager commManager) : base(commManager)
	{
	}

	/// <summary>
	/// Reports the one bank that PerformRead and PerformWrite use.
	/// </summary>
	public override List<ushort> UsedMemoryBanks()
	{
		return new List<ushort>
		{
			(ushort)ConstantProvider.GetValue(12)
		};
	}

	protected override void PerformRead(NetworkNode node)
	{
		ReadMemoryBank((ushort)ConstantProvider.GetValue(12), (byte)ConstantProvider.GetValue(10), (byte)ConstantProvider.GetValue(2), SendMessage, node);
	}

	protected override void PerformWrite(byte[] values, NetworkNode node)
	{
		UnlockMemoryBank((ushort)ConstantProvider.GetValue(12), node);
		// The write sits between unlock and lock, so the bank stays unlocked only for this step.
		WriteMemoryBank((ushort)ConstantProvider.GetValue(12), (byte)ConstantProvider.GetValue(10), values, node);
		LockMemoryBank((ushort)ConstantProvider.GetValue(12), node);
	}

	protected override void SendMessage(CommunicationMessage message)
	{
		// ORs four message bytes into one address, each shifted by its configured amount; the last
		// byte is not shifted.
		uint address = (uint)message.Data[ConstantProvider.GetValue(3)] << ConstantProvider.GetValue(4)
			| (uint)message.Data[ConstantProvider.GetValue(6)] << ConstantProvider.GetValue(7)
			| (uint)message.Data[ConstantProvider.GetValue(8)] << ConstantProvider.GetValue(9)
			| message.Data[ConstantProvider.GetValue(10)];
		// Any nonzero byte becomes true.
		bool booleanValue = Convert.ToBoolean(message.Data[ConstantProvider.GetValue(11)]);
		DataRowCollection rows = base.FeatureData[FeatureSet.ResetModulesValuesCommand.Values].Rows;
		// Only two slots are filled below; the others stay null in the new row.
		object[] rowValues = new object[ConstantProvider.GetValue(6)];
		rowValues[ConstantProvider.GetValue(0)] = address;
		rowValues[ConstantProvider.GetValue(3)] = booleanValue;
		rows.Add(rowValues);
	}
}
