/*
 * Keeps a node's DMX start address and grouping in memory bank ConstantProvider.ck(11), reading
 * them into feature tables and writing them back. Node reset queues an address read, and its
 * handler joins two reply bytes into a DmxAddress row. Node clear queues a size read and then an
 * address read, and _groupSize carries the size from the first reply to the second so one Grouping
 * row holds both. Setters split values into bytes and write them between an unlock and a lock of
 * the bank. DmxAddressingDriver reuses these handlers with its own bank and positions.
 */
using CommLayer;

using CommLayerInterface;

using FeatureGenerics;

using NetworkLayout;

using System.Collections.Generic;

using Utility;

internal partial class GroupAddressingDriver : DriverAddressingScript
{
	#region Construction
	internal GroupAddressingDriver(ICommunicationManager commManager)
		: base(commManager)
	{
	}
	#endregion

	#region DriverAddressingScript Overrides
	#region Public Overrides
	/// <summary>
	/// Subclasses override this together with every read and write, since the list must name the
	/// bank those calls use.
	/// </summary>
	public override List<ushort> UsedMemoryBanks()
	{
		return new List<ushort>() { (ushort)ConstantProvider.ck(11) };
	}
	#endregion

	#region Overrideable Protected Member functions
	protected override void OnNodeReset(NetworkNode node)
	{
		ReadMemoryBank((ushort)ConstantProvider.ck(11), (byte)ConstantProvider.ck(12), (byte)ConstantProvider.ck(0), OnDmxAddressMessage, node);
	}

	protected void OnDmxAddressMessage(CommunicationMessage message)
	{
		// The first reply byte is shifted up and ORed with the second. SetDmxAddress splits the
		// value with the same shift and mask, so what is written reads back unchanged.
		AddDmxAddressRow((message.Data[ConstantProvider.ck(2)] << ConstantProvider.ck(5)) | message.Data[ConstantProvider.ck(1)]);
	}

	protected void OnGroupSizeMessage(CommunicationMessage message)
	{
		// The size is held only until OnGroupAddressMessage consumes it, so an address reply with
		// no size reply before it reuses an older size.
		_groupSize = message.Data[ConstantProvider.ck(2)];
	}

	protected void OnGroupAddressMessage(CommunicationMessage message)
	{
		AddGroupingRow(_groupSize, message.Data[ConstantProvider.ck(2)]);
	}

	protected void AddGroupingRow(int groupSize, int groupAddress)
	{
		// The row holds the size first and then the address, in that column order.
		object[] row = new object[ConstantProvider.ck(0)];
		row[ConstantProvider.ck(2)] = groupSize;
		row[ConstantProvider.ck(1)] = groupAddress;
		FeatureData[FeatureSet.DriverAddressing.Grouping].Rows.Add(row);
	}

	/// <summary>
	/// The value stored is the joined address passed in by OnDmxAddressMessage, placed in a
	/// one-column DmxAddress row.
	/// </summary>
	protected void AddDmxAddressRow(int groupAddress)
	{
		object[] row = new object[ConstantProvider.ck(1)];
		row[ConstantProvider.ck(2)] = groupAddress;
		FeatureData[FeatureSet.DriverAddressing.DmxAddress].Rows.Add(row);
	}
	protected override void OnNodeClear(NetworkNode node)
	{
		// Size is requested first so that its handler stores _groupSize before
		// OnGroupAddressMessage builds the row. The pairing depends on replies being handled in
		// request order, and swapping these reads would pair each address with a previous size.
		ReadMemoryBank((ushort)ConstantProvider.ck(11), (byte)ConstantProvider.ck(9), (byte)ConstantProvider.ck(1), OnGroupSizeMessage, node);
		ReadMemoryBank((ushort)ConstantProvider.ck(11), (byte)ConstantProvider.ck(7), (byte)ConstantProvider.ck(1), OnGroupAddressMessage, node);
	}

	protected override void SetDmxAddress(int dmxAddress, NetworkNode node)
	{
		byte[] data = new byte[ConstantProvider.ck(0)];

		data[ConstantProvider.ck(2)] = (byte)((dmxAddress >> ConstantProvider.ck(5)) & ConstantProvider.ck(10));
		data[ConstantProvider.ck(1)] = (byte)(dmxAddress & ConstantProvider.ck(10));

		UnlockMemoryBank((ushort)ConstantProvider.ck(11), node);
		// Writes at the same position and length that OnNodeReset reads, with the unlock before
		// the write and the lock after it.
		WriteMemoryBank((ushort)ConstantProvider.ck(11), (byte)ConstantProvider.ck(12), data, node);
		LockMemoryBank((ushort)ConstantProvider.ck(11), node);
	}

	protected override void SetGroup(int groupSize, int groupAddress, NetworkNode node)
	{
		byte[] addressData = new byte[ConstantProvider.ck(1)];
		addressData[ConstantProvider.ck(2)] = (byte)groupAddress;
		byte[] sizeData = new byte[ConstantProvider.ck(1)];
		sizeData[ConstantProvider.ck(2)] = (byte)groupSize;

		UnlockMemoryBank((ushort)ConstantProvider.ck(11), node);
		WriteMemoryBank((ushort)ConstantProvider.ck(11), (byte)ConstantProvider.ck(7), addressData, node);
		// Both writes sit inside one unlock and lock pair, and the byte casts above drop all but
		// the low eight bits of each value.
		WriteMemoryBank((ushort)ConstantProvider.ck(11), (byte)ConstantProvider.ck(9), sizeData, node);
		LockMemoryBank((ushort)ConstantProvider.ck(11), node);
	}
	#endregion
	#endregion

	#region Static Functions
	/// <summary>
	/// Seven listed codes map to fixed values. Any other input returns -1, which no listed case
	/// returns, so -1 marks an unknown code.
	/// </summary>
	internal static int MapGroupCode(int value)
	{
		switch (value)
		{
			case 109:
				return 12;
			case 121:
				return -11;
			case 114:
				return -12;
			case 120:
				return -23;
			case 117:
				return 6;
			case 111:
				return -14;
			case 119:
				return 3;
			default:
				return -1;
		}
	}
	#endregion
}
