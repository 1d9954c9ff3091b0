using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.Scripts;
using NetworkLayout;
using FeaturesHandler.Scripts;
using CommLayer;
using CommLayerInterface;
using Utility;

/// <summary>
/// <c>ActiLumeWirelessGeneralFeatureScript</c>
/// This feature is responsible for reading and writing the general settings of ActiLume Wireless based devices, and their burn in mode.
/// </summary>

internal class ActiLumeWirelessGeneralFeatureScript : FeatureScript
{
    internal const string ScriptId = nameof(ActiLumeWirelessGeneralFeatureScript);

    /// <summary>
    /// Memory bank numbers and address offsets in the device memory map. The six FEATURE_MB offsets
    /// are also the keys HandleGeneralMessage uses to decide which buffer field a reply fills.
    /// </summary>
    private const ushort CONTROLS_CAPABILITIES_MB = 0x641C;
    private const byte CONTROL_FEATURES_CONFIGURATION_3 = 9;
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x641D;
    private const byte SET_FEATURE_CMD = 0x01;
    private const byte HUNDRED_HOURS_BURN_IN_CMD_VALUE = 0x02;
    private const byte AREA_LIGHTING_CONTROL_SYSTEM_SETTINGS_CMD = 0x6F;
    private const ushort FEATURE_MB = 0x641F;
    private const byte REGION = 0x04;
    private const byte APPLICATION_MODE = 0x05;
    private const byte CALIBRATED_SETPOINT = 0x06;
    private const byte IR_GROUP_ADDR = 0x09;
    private const byte SETPOINT_CORRECTION_FACTOR = 0x18;
    private const byte OCCUPANCY_MODE_OVERRIDE = 0x19;

    /// <summary>
    /// Holds values across the separate read replies of one general read. It is replaced at the
    /// start of every ReadGeneralData, so replies from an earlier read cannot mix into a new row.
    /// </summary>
    private ActiLumeWirelessGeneralData _generalDataReadBuffer;

    /// <summary>
    /// The Constructor for the <c>ActiLumeWirelessGeneralFeatureScript</c> FeatureScript.
    /// This feature is responsible for reading and writing the general settings of ActiLume Wireless based devices, and their burn in mode.
    /// </summary>
    /// <param name="commManager">The <c>CommLayer.ICommunicationManager</c> instance used to create the QueuedAction.</param>
    internal ActiLumeWirelessGeneralFeatureScript(CommLayer.ICommunicationManager commManager) : base(commManager, null)

    {
        // Two tables are kept under separate keys so that a general read or write and a burn-in
        // read or write each clear only their own results.
        DataTable valuesData = new DataTable(FeatureSet.ActiLumeWirelessGeneral.Values);

        valuesData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.Region, typeof(int));
        valuesData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.Mode, typeof(int));
        valuesData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.CalibratedSetpoint, typeof(int));
        valuesData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.IrChannel, typeof(int));
        valuesData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.SetpointCorrectionFactor, typeof(int));
        valuesData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.OccupancyModeOverride, typeof(int));

        FeatureData.Add(FeatureSet.ActiLumeWirelessGeneral.Values, valuesData);
        DataTable BurnInData = new DataTable(FeatureSet.ActiLumeWirelessGeneral.BurnIn);
        BurnInData.Columns.Add(FeatureSet.ActiLumeWirelessGeneral.BurnIn, typeof(bool));
        FeatureData.Add(FeatureSet.ActiLumeWirelessGeneral.BurnIn, BurnInData);
    }

    /// <summary>
    /// Returns a list of <c>used memory banks</c> by this feature handler.
    /// 
    /// </summary>
    /// <returns>
    /// <c>list</c>: A list containing the singular feature memory bank, as a ushort.
    /// </returns>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>
        {
            FEATURE_MB
        };
    }
    /// <summary>
    /// Reads the wireless general data from the device.
    /// 
    /// This method queues the action to execute the communications needed to read the device general type data.
    /// </summary>
    /// <param name="node">The <c>NetworkNode</c> to read the values from.</param>
    internal void ReadGeneralData(NetworkNode node)
    {
        // A fresh buffer starts every field at 0 until its reply arrives.
        _generalDataReadBuffer = new ActiLumeWirelessGeneralData();

        // The table is emptied before queuing, so it only gains a row once the whole read sequence
        // completes.
        FeatureData[FeatureSet.ActiLumeWirelessGeneral.Values].Clear();
        QueueAction(() => ReadGeneralMemory(node), FeatureSet.ActiLumeWirelessGeneral.Values, ReadWriteStatus.INITIALIZING, node);
    }

    /// <summary>
    /// Reads the burn in status from the device.
    /// 
    /// This method queues the action to execute the communications needed to read whether the device is active in burn in mode or not.
    /// </summary>
    /// <param name="node">The <c>NetworkNode</c> to read the burn in status from.</param>
    internal void ReadBurnInData(NetworkNode node)
    {
        FeatureData[FeatureSet.ActiLumeWirelessGeneral.BurnIn].Clear();
        QueueAction(() => ReadBurnInMemory(node), FeatureSet.ActiLumeWirelessGeneral.BurnIn, ReadWriteStatus.INITIALIZING, node);
    }
    /// <summary>
    /// Writes a set of values the feature memory space of the device.
    /// 
    /// This method queues the action to execute the communications needed to write all of the values to the device at once.
    /// </summary>
    /// <param name="actiLumeWirelessGeneralData">Type: <c>ActiLumeWirelessGeneralData</c> An object containing all of values we want to write to the feature memory space of the device.</param>
    /// <param name="node">The <c>NetworkNode</c> to write the values to.</param>
    /// <exception cref="ArgumentNullException">Thrown if the <c>actiLumeWirelessGeneralData</c> object is found to be null.</exception>
    /// <exception cref="ArgumentException">Thrown if a <c>a data point member</c> of the <c>actiLumeWirelessGeneralData</c> object is out of range.</exception>
    internal void WriteGeneralData(ActiLumeWirelessGeneralData actiLumeWirelessGeneralData, NetworkNode node)
    {
        if (actiLumeWirelessGeneralData == null)
        {
            throw new ArgumentNullException("actiLumeWirelessGeneralData cannot be null.");

        }
        if (actiLumeWirelessGeneralData.IsEnabled)
        {
            // The setpoint is range checked only when IsEnabled is set. Otherwise any value passes
            // and is still cast to a byte on write.
            if (actiLumeWirelessGeneralData.CalibratedSetpoint < 1 || actiLumeWirelessGeneralData.CalibratedSetpoint > ResourceReader.GetInt(102))
            {
                throw new ArgumentException(string.Format(Strings.ScriptMessage6, "ActiLumeWirelessCalibratedSetpoint", "0 - 10"));
            }
        }

        // The accepted range is 0 up to the limit from resource 46, both ends inclusive.
        if (actiLumeWirelessGeneralData.SetpointCorrectionFactor < 0 || actiLumeWirelessGeneralData.SetpointCorrectionFactor > ResourceReader.GetInt(46))
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, "actiLumeSetpointCorrectionFactor", "0 or higher"));
        }

        // Both bounds come from resources, so the accepted range depends on those resource values.
        if (actiLumeWirelessGeneralData.Mode < ResourceReader.GetInt(71) || actiLumeWirelessGeneralData.Mode > ResourceReader.GetInt(86))
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, "ActiLumeWirelessIrChannelAddress", "71 - 86"));

        }

        // Only 0, 1 and 2 are accepted.
        if (actiLumeWirelessGeneralData.OccupancyModeOverride < 0 || actiLumeWirelessGeneralData.OccupancyModeOverride > 2)
        {
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, "actiLumeRegion", "0 or 1 or 2"));
        }

        // The table is cleared before the queued write, so no earlier read result stays visible
        // after a write.
        FeatureData[FeatureSet.ActiLumeWirelessGeneral.Values].Clear();
        QueueAction(() => WriteGeneralMemory(actiLumeWirelessGeneralData, node), FeatureSet.ActiLumeWirelessGeneral.Values, ReadWriteStatus.ACTIVITY_COMPLETED, node);
    }
    /// <summary>
    /// Writes if the device should be set to active burn in mode or not.
    /// 
    /// This method queues the action to execute the communications needed to write enable the device in burn in mode.
    /// </summary>
    /// <param name="burnIn"><c>bool</c> If set to true, device will be set to burn in mode.</param>
    /// <param name="node">The <c>NetworkNode</c> to write the burn in mode to.</param>
    internal void WriteBurnInData(bool burnIn, NetworkNode node)
    {
        FeatureData[FeatureSet.ActiLumeWirelessGeneral.BurnIn].Clear();
        QueueAction(() => WriteBurnInMemory(burnIn, node), FeatureSet.ActiLumeWirelessGeneral.BurnIn, ReadWriteStatus.ACTIVITY_COMPLETED, node);
    }

    /// <summary>
    /// Rows.Add fills the columns by position, so the argument order sets which column each value
    /// lands in.
    /// </summary>
    protected void AddGeneralRow(ActiLumeWirelessGeneralData actiLumeWirelessGeneralData)
    {
        FeatureData[FeatureSet.ActiLumeWirelessGeneral.Values].Rows.Add(
            actiLumeWirelessGeneralData.Region,
            actiLumeWirelessGeneralData.CalibratedSetpoint,
            actiLumeWirelessGeneralData.IrChannel,
            actiLumeWirelessGeneralData.SetpointCorrectionFactor,
            actiLumeWirelessGeneralData.Mode,
            actiLumeWirelessGeneralData.OccupancyModeOverride
            );
    }

    protected void AddBurnInRow (bool burnIn)
    {
        FeatureData[FeatureSet.ActiLumeWirelessGeneral.BurnIn].Rows.Add(burnIn);
    }

    /// <summary>
    /// Reads the the data points of the feature memory space.
    /// 
    /// This method reads the region, mode, setpoint, IR group, correction factor and occupancy override values of the device.
    /// </summary>
    /// <param name="node">The <c>NetworkNode</c> to read the values from.</param>
    protected void ReadGeneralMemory(NetworkNode node)
    {

        // Six separate reads in this order. The reply for OCCUPANCY_MODE_OVERRIDE is what adds the
        // row, so it must stay last. If that read gets no reply, no row is added. The
        // CALIBRATED_SETPOINT read is two bytes long, and all the others are one byte.
        ReadMemoryBank(FEATURE_MB, REGION, 0x01, HandleGeneralMessage, node);
        ReadMemoryBank(FEATURE_MB, APPLICATION_MODE, 0x01, HandleGeneralMessage, node);
        ReadMemoryBank(FEATURE_MB, CALIBRATED_SETPOINT, 0x02, HandleGeneralMessage, node);
        ReadMemoryBank(FEATURE_MB, IR_GROUP_ADDR, 0x01, HandleGeneralMessage, node);
        ReadMemoryBank(FEATURE_MB, SETPOINT_CORRECTION_FACTOR, 0x01, HandleGeneralMessage, node);
        ReadMemoryBank(FEATURE_MB, OCCUPANCY_MODE_OVERRIDE, 0x01, HandleGeneralMessage, node);
    }
    /// <summary>
    /// Burn-in state is read from the capabilities bank, not from FEATURE_MB.
    /// </summary>
    protected void ReadBurnInMemory(NetworkNode node)
    {
        ReadMemoryBank(CONTROLS_CAPABILITIES_MB, CONTROL_FEATURES_CONFIGURATION_3, 0x01, HandleBurnInMessage, node);
    }

    /// <summary>
    /// Writes the data points aplicable to the device to the the feature memory space.
    /// 
    /// This method writes the mode, IR group, correction factor and occupancy override values, then sends the area lighting control system settings command.
    /// </summary>
    /// <param name="node">The <c>NetworkNode</c> to write the values to.</param>
    protected void WriteGeneralMemory(ActiLumeWirelessGeneralData actiLumeWirelessGeneralData, NetworkNode node)
    {
        // The bank is unlocked before the writes and locked again after the command entry. Moving
        // the lock earlier would leave the writes on a locked bank.
        UnlockMemoryBank(FEATURE_MB, node);

        // Each value is cast to byte, which keeps only its low 8 bits. For example, 300 becomes
        // 44.
        WriteMemoryBank(FEATURE_MB, APPLICATION_MODE, new byte[] { (byte)actiLumeWirelessGeneralData.CalibratedSetpoint }, node);
        WriteMemoryBank(FEATURE_MB, IR_GROUP_ADDR, new byte[] { (byte)actiLumeWirelessGeneralData.SetpointCorrectionFactor }, node);
        WriteMemoryBank(FEATURE_MB, SETPOINT_CORRECTION_FACTOR, new byte[] { (byte)actiLumeWirelessGeneralData.Mode }, node);
        WriteMemoryBank(FEATURE_MB, OCCUPANCY_MODE_OVERRIDE, new byte[] { (byte)actiLumeWirelessGeneralData.OccupancyModeOverride }, node);

        byte[] values = new byte[1] { 0x01 };
        // The settings command is sent after the value writes, with a single-byte payload of 0x01.
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, AREA_LIGHTING_CONTROL_SYSTEM_SETTINGS_CMD, values, node, true);

        LockMemoryBank(FEATURE_MB, node);
    }
    protected void WriteBurnInMemory(bool burnIn, NetworkNode node)
    {
        // The payload order is fixed: byte 0 is the on/off flag (1 or 0), and byte 1 selects the
        // 100-hour burn-in feature.
        byte onOff = (byte)(burnIn ? 1 : 0);
        byte[] values = new byte[2];
        values[0] = (onOff);
        values[1] = (HUNDRED_HOURS_BURN_IN_CMD_VALUE);
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, SET_FEATURE_CMD, values, node, true);
    }

    /// <summary>
    /// Translates the byte array received from the device into the read buffer, and adds the values row once the last value is read.
    /// </summary>
    /// <param name="message">The <c>CommunicationMessage</c> returned from the node.</param>
    protected void HandleGeneralMessage(CommLayerInterface.CommunicationMessage message)
    {
        byte messageAddr = message.Addr;

        // Replies are matched by their address. A reply with any other address is ignored.
        if (messageAddr == REGION)
        {
            _generalDataReadBuffer.Region = message.Data[0];
        }
        else if (messageAddr == APPLICATION_MODE)
        {
            _generalDataReadBuffer.CalibratedSetpoint = message.Data[0];

        }
        else if (messageAddr == CALIBRATED_SETPOINT)
        {
            // Two bytes are combined high byte first. For example, 0x01, 0x2C gives 0x012C = 300.
            _generalDataReadBuffer.IrChannel = (ushort)((message.Data[0] << 8) + message.Data[1]);
        }
        else if (messageAddr == IR_GROUP_ADDR)
        {
            _generalDataReadBuffer.SetpointCorrectionFactor = message.Data[0];
        }
        else if (messageAddr == SETPOINT_CORRECTION_FACTOR)
        {
            _generalDataReadBuffer.Mode = message.Data[0];
        }
        else if (messageAddr == OCCUPANCY_MODE_OVERRIDE)
        {
            _generalDataReadBuffer.OccupancyModeOverride = message.Data[0];
            // The row is added only here, after the last of the six reads in the sequence.
            AddGeneralRow(_generalDataReadBuffer);
        }
    }

    protected void HandleBurnInMessage(CommLayerInterface.CommunicationMessage message)
    {
        byte messageAddr = message.Addr;

        if (messageAddr == CONTROL_FEATURES_CONFIGURATION_3)
        {
            // Burn-in is bit 2 of the configuration byte. For example, 0x04 and 0x07 give true,
            // and 0x03 gives false.
            bool isBurnInMode = ((message.Data[0] & 0x04) >> 2) == 1;
            AddBurnInRow(isBurnInMode);
        }
    }
}
