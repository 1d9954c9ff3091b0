/*
 * Drives DMX addressing through one memory bank, ConstantProvider.ck(6), and overrides every bank
 * access of GroupAddressingDriver to use that bank and its own positions. Node reset, refresh and
 * clear each queue reads, and their reply handlers add rows to the DmxAddress, Personality and
 * Grouping feature tables. The DMX address and grouping are decoded by handlers inherited from the
 * base class. The setters write values back, each placing its writes between an unlock and a lock
 * of the bank.
 */
using System.Collections.Generic;

using CommLayer;

using CommLayerInterface;

using FeatureGenerics;

using NetworkLayout;

using Utility;

internal class DmxAddressingDriver : GroupAddressingDriver
{
	#region Construction
	internal DmxAddressingDriver(ICommunicationManager commManager)
		: base(commManager)
	{
	}
	#endregion

	#region DriverAddressingScript Overrides
	#region Public Overrides
	/// <summary>
	/// Names only the bank that every read and write in this class uses, so this list must change
	/// together with those calls.
	/// </summary>
	public override List<ushort> UsedMemoryBanks()
	{
		return new List<ushort>() { (ushort)ConstantProvider.ck(6) };
	}
	#endregion

	#region Overrideable Protected Member functions
	protected override void OnNodeReset(NetworkNode node)
	{
		// Reads with the same bank, position and length that SetDmxAddress writes, so the reply
		// decodes through the inherited OnDmxAddressMessage into one DmxAddress row.
		ReadMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(4), (byte)ConstantProvider.ck(0), OnDmxAddressMessage, node);
	}

	protected override void OnNodeRefreshed(NetworkNode node)
	{
		// The personality is a single byte at its own position, and OnPersonalityMessage turns the
		// reply into one Personality row.
		ReadMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(7), (byte)ConstantProvider.ck(1), OnPersonalityMessage, node);
	}

	protected override void OnNodeClear(NetworkNode node)
	{
		// The size read is queued before the address read because OnGroupAddressMessage pairs each
		// address with the size stored by the earlier reply. These positions differ from those in
		// GroupAddressingDriver.
		ReadMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(8), (byte)ConstantProvider.ck(1), OnGroupSizeMessage, node);
		ReadMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(9), (byte)ConstantProvider.ck(1), OnGroupAddressMessage, node);
	}

	/// <summary>
	/// Writes the start address, split into high and low bytes the same way OnDmxAddressMessage
	/// joins them.
	/// </summary>
	protected override void SetDmxAddress(int dmxAddress, NetworkNode node)
	{
		byte[] data = new byte[ConstantProvider.ck(0)];

		data[ConstantProvider.ck(2)] = (byte)((dmxAddress >> ConstantProvider.ck(5)) & ConstantProvider.ck(10));
		data[ConstantProvider.ck(1)] = (byte)(dmxAddress & ConstantProvider.ck(10));

		// Unlock, write and lock act on the same bank in this order, and any added write belongs
		// between the unlock and the lock.
		UnlockMemoryBank((ushort)ConstantProvider.ck(6), node);
		WriteMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(4), data, node);
		LockMemoryBank((ushort)ConstantProvider.ck(6), node);
	}
	protected override void OnPersonalityApplied(byte personality, NetworkNode node)
	{
		byte[] data = new byte[ConstantProvider.ck(1)];
		// The single byte goes to the position OnNodeRefreshed reads, so a later refresh reads
		// back the applied value.
		data[ConstantProvider.ck(2)] = personality;

		UnlockMemoryBank((ushort)ConstantProvider.ck(6), node);
		WriteMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(7), data, node);
		LockMemoryBank((ushort)ConstantProvider.ck(6), node);
	}

	protected override void SetGroup(int groupSize, int groupAddress, NetworkNode node)
	{
		byte[] addressData = new byte[ConstantProvider.ck(1)];
		// The byte casts keep only the low eight bits of each int, so a size or address above 255
		// wraps.
		addressData[ConstantProvider.ck(2)] = (byte)groupAddress;
		byte[] sizeData = new byte[ConstantProvider.ck(1)];
		sizeData[ConstantProvider.ck(2)] = (byte)groupSize;

		UnlockMemoryBank((ushort)ConstantProvider.ck(6), node);
		// The address is written before the size, the reverse of the read order in OnNodeClear.
		// Both writes sit inside one unlock and lock pair.
		WriteMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(9), addressData, node);
		WriteMemoryBank((ushort)ConstantProvider.ck(6), (byte)ConstantProvider.ck(8), sizeData, node);
		LockMemoryBank((ushort)ConstantProvider.ck(6), node);
	}
	#endregion
	#endregion

	#region Message Handling
	protected void OnPersonalityMessage(CommunicationMessage message)
	{
		AddPersonalityRow(message.Data[ConstantProvider.ck(2)]);
	}

	protected void AddPersonalityRow(byte personality)
	{
		object[] row = new object[ConstantProvider.ck(1)];
		row[ConstantProvider.ck(2)] = personality;
		FeatureData[FeatureSet.DriverAddressing.Personality].Rows.Add(row);
	}
	#endregion

	#region Static Functions
	/// <summary>
	/// Maps seven listed codes to fixed values, some of them negative. Any other input returns -1,
	/// and since no listed case returns -1, it marks an unlisted code.
	/// </summary>
	internal static int MapPersonalityCode(int value)
	{
		switch (value)
		{
			case 112:
				return 22;
			case 116:
				return 23;
			case 118:
				return 248;
			case 123:
				return 8;
			case 124:
				return -6;
			case 128:
				return 13;
			case 130:
				return 249;
			default:
				return -1;
		}
	}
	#endregion
}
