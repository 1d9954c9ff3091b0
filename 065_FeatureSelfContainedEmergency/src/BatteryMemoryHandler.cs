using System;
using System.Collections.Generic;
using System.Data;
using Utility;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;

/// <summary>
/// Reads and writes the self-contained emergency settings, all of which sit in the single memory
/// bank this class reports as used.
/// </summary>
internal class BatteryMemoryHandler : SelfContainedEmergencyBase
{
	/// <summary>
	/// Ids in the hidden number table.
	/// </summary>
	private const int START_BATTERY_TYPE_ADDR = 10;
	private const int START_BATTERY_CAPACITY_ADDR = 12;

	#region Constructors
	public BatteryMemoryHandler(ICommunicationManager commManager) : base(commManager) { }
	#endregion

	#region Overriden Methods

		public override List<ushort> UsedMemoryBanks()  
		{ 
			List<ushort> l = new List<ushort>(); 
			l.Add((ushort)CodeTable.ct(7));
			return l;
		}

		protected override void OnClearRequested(NetworkLayout.NetworkNode node)
		{
			ReadMemoryBank((ushort)CodeTable.ct(7), (byte)CodeTable.ct(5), (byte)CodeTable.ct(8), new Action<CommunicationMessage>(HandleMessage), node);
		}

		/// <summary>
		/// Writes the values to the memory bank of the device.
		/// </summary>
		/// <param name="values">Values which should be written.</param>
		/// <param name="node">Node which represents device.</param>
		protected override void OnValuesWritten(byte[] values, NetworkLayout.NetworkNode node)
		{
			// The write must sit between the unlock and the lock, or the device bank is left
			// locked before the data arrives or left open afterwards.
			UnlockMemoryBank((ushort)CodeTable.ct(7), node);
			WriteMemoryBank((ushort)CodeTable.ct(7), (byte)CodeTable.ct(5), values, node);
			LockMemoryBank((ushort)CodeTable.ct(7), node);
		}

		/// <summary>
		/// Writes the battery capacity value to the memory bank of the device.
		/// </summary>
		/// <param name="value">Value which should be written.</param>
		/// <param name="node">Node which represents device.</param>
		protected override void OnBatteryCapacityWritten(byte value, NetworkLayout.NetworkNode node)
		{
			UnlockMemoryBank((ushort)CodeTable.ct(7), node);
			int bank = CodeTable.ct(7);
			int address = CodeTable.ct(9);
			// Every other byte of the new payload keeps the zero default, so those bytes are
			// written as zero along with the value.
			byte[] data = new byte[CodeTable.ct(2)];
			data[CodeTable.ct(1)] = value;
			WriteMemoryBank((ushort)bank, (byte)address, data, node);
			LockMemoryBank((ushort)CodeTable.ct(7), node);
		}

		/// <summary>
		/// Writes the battery type value to the memory bank of the device.
		/// </summary>
		/// <param name="value">Value which should be written.</param>
		/// <param name="node">Node which represents device.</param>
		protected override void OnBatteryTypeWritten(byte value, NetworkLayout.NetworkNode node)
		{
			UnlockMemoryBank((ushort)CodeTable.ct(7), node);
			int bank = CodeTable.ct(7);
			int address = CodeTable.ct(START_BATTERY_CAPACITY_ADDR);
			byte[] data = new byte[CodeTable.ct(2)];
			data[CodeTable.ct(1)] = value;
			WriteMemoryBank((ushort)bank, (byte)address, data, node);
			LockMemoryBank((ushort)CodeTable.ct(7), node);
		}

		protected override void HandleMessage(CommunicationMessage message)
		{
			// All offsets are fixed, so message.Data must be at least as long as the highest index
			// read, or an IndexOutOfRangeException is thrown.
			Byte startEmergencyType = message.Data[CodeTable.ct(1)];
			Byte startEmergencyType2 = message.Data[CodeTable.ct(2)];
			Byte startHour = message.Data[CodeTable.ct(3)];
			Byte stopHour = message.Data[CodeTable.ct(4)];
			Byte emergencyBattery = message.Data[CodeTable.ct(5)];
			Byte startBatteryCapacity = message.Data[CodeTable.ct(6)];
			Byte batteryCapacity = message.Data[CodeTable.ct(0)];
			Byte batteryType = message.Data[CodeTable.ct(START_BATTERY_TYPE_ADDR)];

			// Each handled message adds new rows and never clears the existing ones, so repeated
			// reads leave several rows in each table.
			DataRowCollection valueRows = base.FeatureData[FeatureSet.SelfContainedEmergency.Values].Rows;
			// The row array length must match the column count of the Values table, or Rows.Add
			// throws. Slots that are never assigned stay null.
			object[] values = new object[CodeTable.ct(0)];
			values[CodeTable.ct(1)] = startEmergencyType;
			values[CodeTable.ct(2)] = startEmergencyType2;
			values[CodeTable.ct(3)] = startHour;
			values[CodeTable.ct(4)] = stopHour;
			values[CodeTable.ct(5)] = emergencyBattery;
			values[CodeTable.ct(6)] = startBatteryCapacity;
			valueRows.Add(values);

			DataRowCollection capacityRows = base.FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity].Rows;
			object[] capacity = new object[CodeTable.ct(2)];
			capacity[CodeTable.ct(1)] = batteryCapacity;
			capacityRows.Add(capacity);

			DataRowCollection typeRows = base.FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryType].Rows;
			object[] type = new object[CodeTable.ct(2)];
			type[CodeTable.ct(1)] = batteryType;
			typeRows.Add(type);
		}

	#endregion
}
