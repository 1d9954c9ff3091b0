/*
 * Reads and writes a set of lighting settings kept at fixed addresses in one memory bank of a
 * network node, and shows the read values as one row of a DataTable. RefreshGeneralData clears the
 * table, resets a read buffer and queues reads of seven addresses. ParseGeneralMessage fills that
 * buffer one response at a time and adds the row when the DALI port response arrives.
 * ApplyGeneralData checks the input and then queues the writes. When full functionality is off, it
 * first queues a read of the output configuration byte so that the device's own fade time is
 * written back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Scripts;
using FeaturesHandler.Scripts.ActiLume;
using NetworkLayout;
using Utility;
using Utility.Types;

internal class ActiLumeGeneralScript : FeatureScript
{
    internal const string ScriptId = nameof(ActiLumeGeneralScript);

	private const ushort FEATURE_MB = 0x640B; //25611
	private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x6402; //25602

	private const byte AREA_LIGHTING_CONTROL_SYSTEM_SETTINGS_CMD = 0x6F; //111

	private const byte REGION = 0x04;
	private const byte APPLICATION_MODE = 0x05;
	private const byte CALIBRATED_SETPOINT = 0x06;
	private const byte OUTPUT_CONFIGURATION = 0x08;
	private const byte IR_GROUP_ADDR = 0x09;
	private const byte OCCUPANCY_SHARING = 0x0A;
	private const byte DALI_PORT_CONFIGURATION = 0x0B;


	/// <summary>
	/// When false, FadeTime from the caller is neither checked nor written, and the value read from
	/// the device in _fadeTimeBuffer is used instead.
	/// </summary>
	private readonly bool _fullFunctionality;
	/// <summary>
	/// Set only by ParseFadeTime. It holds a valid value only if ReadFadeTimeBank ran before
	/// WriteGeneralBanks, which ApplyGeneralData arranges by queueing that read first.
	/// </summary>
	private byte _fadeTimeBuffer;
	/// <summary>
	/// Collects fields from several separate read responses until the last one completes it; each
	/// RefreshGeneralData replaces it with a fresh instance.
	/// </summary>
	private ActiLumeGeneralData _generalDataReadBuffer;

	internal ActiLumeGeneralScript(ICommunicationManager commManager, bool fullFunctionality) : base(commManager, (CancellationToken)null)
	{
		_fullFunctionality = fullFunctionality;
		// AddGeneralDataRow adds values by position, so the order of these columns must match the
		// order of its arguments.
		var generalDataTable = new DataTable(FeatureSet.ActiLumeGeneral.Values);
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.Region, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.Mode, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.CalibratedSetpoint, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.DaliConfig, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.OccupancySharing, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.IrChannel, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.BurnIn, typeof (bool));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.WalkTest, typeof(bool));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.FadeTime, typeof (int));
		generalDataTable.Columns.Add(FeatureSet.ActiLumeGeneral.SendHvacMessages, typeof (bool));
		FeatureData.Add(FeatureSet.ActiLumeGeneral.Values, generalDataTable);
	}

	public override List<ushort> UsedMemoryBanks()
	{
		return new List<ushort> { FEATURE_MB };
	}

	internal void RefreshGeneralData(NetworkNode node)
	{
		// Clearing first leaves exactly one row once the reads finish, not a row added on top of
		// older ones.
		FeatureData[FeatureSet.ActiLumeGeneral.Values].Clear();
		_generalDataReadBuffer = new ActiLumeGeneralData();
		QueueAction(() => ReadGeneralBanks(node), FeatureSet.ActiLumeGeneral.Values, ReadWriteStatus.Ready, node);
	}

	internal void ApplyGeneralData(ActiLumeGeneralData actiLumeGeneralData, NetworkNode node)
	{
		if (actiLumeGeneralData == null)
		{
			throw new ArgumentNullException(nameof(actiLumeGeneralData));
		}

		// Each check throws before anything is queued, so invalid input leaves the device
		// untouched; for example DaliConfig 4 fails because only bits 0–1 hold it.
		if (actiLumeGeneralData.Region < 0 || actiLumeGeneralData.Region > 1)
		{
			throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15742), StringResolver.GetString(5375)));
		}

		if (actiLumeGeneralData.Mode < 1 || actiLumeGeneralData.Mode > ResourceReader.GetInt(60))
		{
			throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15719), StringResolver.GetString(5347)));
		}

		if (actiLumeGeneralData.CalibratedSetpoint < 0 || actiLumeGeneralData.CalibratedSetpoint > ResourceReader.GetInt(95))
		{
			throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15722), StringResolver.GetString(5350)));
		}

		if (actiLumeGeneralData.DaliConfig < 0 || actiLumeGeneralData.DaliConfig > 3)
		{
			throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(5358), StringResolver.GetString(5312)));
		}

		if (actiLumeGeneralData.IrChannel < 0 || actiLumeGeneralData.IrChannel > 7)
		{
			throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15766), StringResolver.GetString(5889)));
		}

		if (actiLumeGeneralData.OccupancySharing < 0 || actiLumeGeneralData.OccupancySharing > 3)
		{
			throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15804), StringResolver.GetString(5312)));
		}

		if (_fullFunctionality)
		{
			if (actiLumeGeneralData.FadeTime < 0 || actiLumeGeneralData.FadeTime > ResourceReader.GetInt(79))
			{
				throw new ArgumentException(string.Format(Strings.ScriptMessage6, StringResolver.GetString(15791), StringResolver.GetString(6076)));
			}
		}

		// Uses the same key as the table that RefreshGeneralData clears.
		FeatureData[FeatureSet.ActiLumeGeneral.Values].Clear();
		var actionList = new List<Action>();

		// This read must come before the write action in the list, because WriteGeneralBanks reads
		// _fadeTimeBuffer.
		if (!_fullFunctionality)
		{
			actionList.Add(() => ReadFadeTimeBank(node));
		}

		actionList.Add(() => WriteGeneralBanks(actiLumeGeneralData, node));
		QueueActions(actionList, FeatureSet.ActiLumeGeneral.Values, ReadWriteStatus.SetActivityOptions, node);
	}
	protected void AddGeneralDataRow(ActiLumeGeneralData actiLumeGeneralData)
	{
		var dataRowCollection = FeatureData[FeatureSet.ActiLumeGeneral.Values].Rows;
		dataRowCollection.Add(
			actiLumeGeneralData.Region,
			actiLumeGeneralData.Mode,
			actiLumeGeneralData.CalibratedSetpoint,
			actiLumeGeneralData.DaliConfig,
			actiLumeGeneralData.OccupancySharing,
			actiLumeGeneralData.IrChannel,
			actiLumeGeneralData.BurnIn,
			actiLumeGeneralData.WalkTest,
			actiLumeGeneralData.FadeTime,
			actiLumeGeneralData.SendHvacMessages);
	}

	

	protected void ReadGeneralBanks(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, REGION, 1, ParseGeneralMessage, node);
		ReadMemoryBank(FEATURE_MB, APPLICATION_MODE, 1, ParseGeneralMessage, node);
		// The calibrated setpoint is the only two-byte field; the others are single bytes.
		ReadMemoryBank(FEATURE_MB, CALIBRATED_SETPOINT, 2, ParseGeneralMessage, node);
		ReadMemoryBank(FEATURE_MB, OUTPUT_CONFIGURATION, 1, ParseGeneralMessage, node);
		ReadMemoryBank(FEATURE_MB, IR_GROUP_ADDR, 1, ParseGeneralMessage, node);
		ReadMemoryBank(FEATURE_MB, OCCUPANCY_SHARING, 1, ParseGeneralMessage, node);
		ReadMemoryBank(FEATURE_MB, DALI_PORT_CONFIGURATION, 1, ParseGeneralMessage, node);
	}

	protected void WriteGeneralBanks(ActiLumeGeneralData actiLumeGeneralData, NetworkNode node)
	{
		// The DALI byte packs DaliConfig in bits 0–1, burn-in in bit 2 and walk test in bit 3; for
		// example DaliConfig 2 with burn-in on and walk test off gives 0x02 | 0x04 = 0x06.
		byte daliData = (byte)actiLumeGeneralData.DaliConfig;
		byte burnInData = (byte)((actiLumeGeneralData.BurnIn ? 1 : 0) << 2);
		byte walkTestActual = (byte)((actiLumeGeneralData.WalkTest ? 1 : 0) << 3);
		byte endData = (byte)(daliData | burnInData | walkTestActual);
		byte sendHvacMessagesData = (byte)(actiLumeGeneralData.SendHvacMessages ? 1 : 0);
		// Fade time sits above bit 0, which holds the HVAC flag; for example FadeTime 5 with HVAC
		// on gives (5 << 1) | 1 = 0x0B.
		byte fadeTime = _fullFunctionality ? (byte)(actiLumeGeneralData.FadeTime << 1) : (byte)(_fadeTimeBuffer << 1);
		byte outputConfigurationData = (byte)(sendHvacMessagesData | fadeTime);

		// All field writes sit between the unlock and the lock of the same bank.
		UnlockMemoryBank(FEATURE_MB, node);
		WriteMemoryBank(FEATURE_MB, REGION, new[] { (byte)actiLumeGeneralData.Region }, node);
		WriteMemoryBank(FEATURE_MB, APPLICATION_MODE, new[] { (byte)actiLumeGeneralData.Mode }, node);
		// Sends high byte first, so 500 becomes 0x01, 0xF4; ParseGeneralMessage rebuilds it in the
		// same order.
		WriteMemoryBank(FEATURE_MB, CALIBRATED_SETPOINT, Conversion.ToBigEndianByteArray((ushort)actiLumeGeneralData.CalibratedSetpoint), node);
		WriteMemoryBank(FEATURE_MB, OUTPUT_CONFIGURATION, new[] { outputConfigurationData }, node);
		WriteMemoryBank(FEATURE_MB, IR_GROUP_ADDR, new[] { (byte)actiLumeGeneralData.IrChannel }, node);
		WriteMemoryBank(FEATURE_MB, OCCUPANCY_SHARING, new[] { (byte)actiLumeGeneralData.OccupancySharing }, node);
		WriteMemoryBank(FEATURE_MB, DALI_PORT_CONFIGURATION, new[] { endData }, node);
		// After the field writes, a value of 1 goes to the command entry in a separate bank,
		// before the feature bank is locked again.
		WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, AREA_LIGHTING_CONTROL_SYSTEM_SETTINGS_CMD, new byte[] { 1 }, node, true);
		LockMemoryBank(FEATURE_MB, node);
	}
	protected void ParseFadeTime(CommunicationMessage message)
	{
		// Responses for other addresses are ignored.
		if (message.Addr == OUTPUT_CONFIGURATION)
		{
			// Uses the same mask and shift as the fade time branch of ParseGeneralMessage, so both
			// read the same bits.
			_fadeTimeBuffer = (byte)((message.Data[0] & ResourceReader.GetInt(10)) >> 1);
		}
	}
	protected void ParseGeneralMessage(CommunicationMessage message)
	{
		byte data;

		switch (message.Addr)
		{
			case REGION:
				_generalDataReadBuffer.Region = message.Data[0];
				break;
			case APPLICATION_MODE:
				_generalDataReadBuffer.Mode = message.Data[0];
				break;
			case CALIBRATED_SETPOINT:
				// Rebuilds the big-endian value; 0x01, 0xF4 gives 256 + 244 = 500.
				_generalDataReadBuffer.CalibratedSetpoint = (message.Data[0] << 8) + message.Data[1];
				break;

			case OUTPUT_CONFIGURATION:
				data = message.Data[0];
				_generalDataReadBuffer.SendHvacMessages = (data & 0x01) == 0x01;
				_generalDataReadBuffer.FadeTime = (data & ResourceReader.GetInt(10)) >> 1;
				break;

			case IR_GROUP_ADDR:
				_generalDataReadBuffer.IrChannel = message.Data[0];
				break;
			case OCCUPANCY_SHARING:
				_generalDataReadBuffer.OccupancySharing = message.Data[0];
				break;

			case DALI_PORT_CONFIGURATION:
				data = message.Data[0];
				// Reverses the packing in WriteGeneralBanks; 0x06 gives DaliConfig 2, BurnIn true
				// and WalkTest false.
				_generalDataReadBuffer.DaliConfig = data & 0x03;
				_generalDataReadBuffer.BurnIn = ((data & 0x04) >> 2) == 0x01;
				_generalDataReadBuffer.WalkTest = ((data & 0x08) >> 3) == 0x01;
				// The row is added only here, so its contents are whatever the buffer holds when
				// this response is handled.
				AddGeneralDataRow(_generalDataReadBuffer);
				break;
		}
	}

	private void ReadFadeTimeBank(NetworkNode node)
	{
		ReadMemoryBank(FEATURE_MB, OUTPUT_CONFIGURATION, 1, ParseFadeTime, node);
	}
}
