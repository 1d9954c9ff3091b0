#region using_clause
using System;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
#endregion using_clause

/// <summary>
/// Base script of the Fcc feature, queuing the reads and writes of the fcc values.
/// </summary>
internal abstract class FccFeatureScript : FeatureScript
{
    /// <summary>
    /// Fcc Test IDs
    /// </summary>
    private enum TestMode : byte
    {
        /// <summary>
        /// FCC Modulated Test
        /// </summary>
        ModulatedTest = (byte)1,

        /// <summary>
        /// FCC Unmodulated Test
        /// </summary>
        UnmodulatedTest = (byte)2,

        /// <summary>
        /// FCC receive only Test
        /// </summary>
        ReceiveOnlyTest = (byte)3,

        /// <summary>
        /// FCC light output Test
        /// </summary>
        LightOutputTest = (byte)4
    }

    /// <summary>
    /// Zigbee's Channel
    /// </summary>
    private enum ZigbeeChannelLimit : byte
    {
        /// <summary>
        /// Lowest ZigBee Channel
        /// </summary>
        LowestZigbeeChannel = (byte)11,

        /// <summary>
        /// Highest Zigbee Channel
        /// </summary>
        HighestZigbeeChannel = (byte)26
    }

    /// <summary>
    /// Light Level
    /// </summary>
    private enum LightLevelLimit : byte
    {
        /// <summary>
        /// Lowest Light Level
        /// </summary>
        LowestLightLevel = (byte)0x00,

        /// <summary>
        /// Highest Light Level
        /// </summary>
        HighestLightLevel = (byte)0xFE
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FccFeatureScript"/> class.
    /// </summary>
    /// <param name="commManager">The CommLayer.ICommunicationManager.</param>
    protected FccFeatureScript(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // One single-column table per value, keyed by its feature name; the constructor is the
        // only place these keys are added, and every Queue and Add method indexes FeatureData by
        // them.
        CreateTable(FeatureSet.Fcc.Enabled, typeof(bool));
        // TestId, ZigBeeChannel, TxPower, LightLevel and Crc columns are int while their Add
        // methods pass a byte; DataTable converts the byte to the column type when the row is
        // added.
        CreateTable(FeatureSet.Fcc.TestId, typeof(int));
        CreateTable(FeatureSet.Fcc.ZigBeeChannel, typeof(int));
        CreateTable(FeatureSet.Fcc.TxPower, typeof(int));
        CreateTable(FeatureSet.Fcc.LightLevel, typeof(int));
        CreateTable(FeatureSet.Fcc.Crc, typeof(int));
    }

    /// <summary>
    /// Reads whether the fcc test mode is enabled.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadEnabled(NetworkNode node);

    /// <summary>
    /// Handles the response to the enabled read.
    /// </summary>
    /// <param name="message">The message.</param>
    protected abstract void HandleEnabledResponse(CommunicationMessage message);

    /// <summary>
    /// Writes the enabled fcc value.
    /// </summary>
    /// <param name="enabledFcc">if set to <c>true</c> [enabled FCC].</param>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void WriteEnabled(bool enabledFcc, NetworkNode node);

    /// <summary>
    /// Reads the test identifier.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadTestId(NetworkNode node);

    /// <summary>
    /// Handles the response to the test identifier read.
    /// </summary>
    /// <param name="message">The message.</param>
    protected abstract void HandleTestIdResponse(CommunicationMessage message);

    /// <summary>
    /// Writes the test identifier.
    /// </summary>
    /// <param name="fccTestId">The fcc test identifier.</param>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void WriteTestId(byte fccTestId, NetworkNode node);

    /// <summary>
    /// Reads the zigbee channel.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadZigbeeChannel(NetworkNode node);

    /// <summary>
    /// Handles the response to the zigbee channel read.
    /// </summary>
    /// <param name="message">The message.</param>
    protected abstract void HandleZigbeeChannelResponse(CommunicationMessage message);

    /// <summary>
    /// Writes the zigbee channel.
    /// </summary>
    /// <param name="zigbeeChannel">The zigbee channel.</param>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void WriteZigbeeChannel(byte zigbeeChannel, NetworkNode node);

    /// <summary>
    /// Reads the transmit power.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadTxPower(NetworkNode node);

    /// <summary>
    /// Handles the response to the transmit power read.
    /// </summary>
    /// <param name="message">The message.</param>
    protected abstract void HandleTxPowerResponse(CommunicationMessage message);

    /// <summary>
    /// Writes the transmit power.
    /// </summary>
    /// <param name="txPower">The transmit power.</param>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void WriteTxPower(byte txPower, NetworkNode node);

    /// <summary>
    /// Reads the light level.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadLightLevel(NetworkNode node);

    /// <summary>
    /// Handles the response to the light level read.
    /// </summary>
    /// <param name="message">The message.</param>
    protected abstract void HandleLightLevelResponse(CommunicationMessage message);

    /// <summary>
    /// Writes the light level.
    /// </summary>
    /// <param name="lightLevel">The light level.</param>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void WriteLightLevel(byte lightLevel, NetworkNode node);

    /// <summary>
    /// Reads the crc status.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadCrcStatus(NetworkNode node);

    /// <summary>
    /// Handles the response to the crc read.
    /// </summary>
    /// <param name="message">The message.</param>
    protected abstract void HandleCrcResponse(CommunicationMessage message);

    /// <summary>
    /// Reads the crc value.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    protected abstract void ReadCrcValue(NetworkNode node);

    /// <summary>
    /// Constructs a FccFeatureScript's Polling script data to read whether the fcc test mode is enabled.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueEnabledRead(NetworkNode node)
    {
        // Here the table is cleared after the read is queued, while the test-id, tx-power,
        // light-level and crc reads clear first; if the queued action can run before this returns,
        // its row is removed by this clear.
        base.QueueAction(() => ReadEnabled(node), FeatureSet.Fcc.Enabled, ReadWriteStatus.Poll, node);
        base.FeatureData[FeatureSet.Fcc.Enabled].Clear();
    }

    /// <summary>
    /// Constructs the set enabled fcc variable script.
    /// </summary>
    /// <param name="enabledFcc">if set to <c>true</c> [enabled FCC].</param>
    /// <param name="node">The node.</param>
    internal void QueueEnabledWrite(bool enabledFcc, NetworkNode node)
    {
        // Clearing before queuing means an old value is never shown as the result of this write.
        base.FeatureData[FeatureSet.Fcc.Enabled].Clear();
        base.QueueAction(() => WriteEnabled(enabledFcc, node), FeatureSet.Fcc.Enabled, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Constructs a FccFeatureScript's Polling script data to read the TestId.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueTestIdRead(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Fcc.TestId].Clear();
        base.QueueAction(() => ReadTestId(node), FeatureSet.Fcc.TestId, ReadWriteStatus.Poll, node);
    }

    /// <summary>
    /// Constructs the set test identifier script.
    /// </summary>
    /// <param name="fccTestId">The fcc test identifier.</param>
    /// <param name="node">The node.</param>
    internal void QueueTestIdWrite(int fccTestId, NetworkNode node)
    {
        var fccTestIdByte = this.ConvertIntegerToByte(fccTestId, "TestId");
        base.FeatureData[FeatureSet.Fcc.TestId].Clear();
        base.QueueAction(() => WriteTestId(fccTestIdByte, node), FeatureSet.Fcc.TestId, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Constructs a FccFeatureScript's Polling script data to read the ZigBeeChannel.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueZigbeeChannelRead(NetworkNode node)
    {
        // Same order as the enabled read: queue first, then clear.
        base.QueueAction(() => ReadZigbeeChannel(node), FeatureSet.Fcc.ZigBeeChannel, ReadWriteStatus.Poll, node);
        base.FeatureData[FeatureSet.Fcc.ZigBeeChannel].Clear();
    }

    /// <summary>
    /// Constructs the set zigbee channel script.
    /// </summary>
    /// <param name="zigbeeChannel">The ZigBee Channel.</param>
    /// <param name="node">The node.</param>
    internal void QueueZigbeeChannelWrite(int zigbeeChannel, NetworkNode node)
    {
        // Any int outside 0..255 is rejected here with an ArgumentException, before the range
        // check below sees it.
        var zigbeeChannelByte = this.ConvertIntegerToByte(zigbeeChannel, "ZigbeeChannel");
        // The bounds 11 and 26 match ZigbeeChannelLimit (LowestZigbeeChannel,
        // HighestZigbeeChannel); both ends are inclusive, so 11 and 26 pass and 10 or 27 throw.
        byte[] data = { 0x0B, 0x1A };

        // ZigbeeChannel must be between LowestZigbeeChannel and HighestZigbeeChannel
        if (!this.InBetweenValues(
            zigbeeChannelByte,
            data[0],
            data[1]))
        {
            // The message shows the limits as hex bytes through BitConverter, so the range reads
            // as "0B-1A", not "11-26".
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    "ZigBeeChannel" + zigbeeChannel.ToString("n0") + "'",
                    "LowestZigbeeChannelAndHighestZigbeeChannel=" + BitConverter.ToString(data)));
        }

        // This clears the ZigBeeChannel table before queuing, so an old channel value is never
        // shown as the result of this write.
        base.FeatureData[FeatureSet.Fcc.ZigBeeChannel].Clear();
        base.QueueAction(() => WriteZigbeeChannel(zigbeeChannelByte, node), FeatureSet.Fcc.ZigBeeChannel, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Constructs a FccFeatureScript's Polling script data to read TxPower.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueTxPowerRead(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Fcc.TxPower].Clear();
        base.QueueAction(() => ReadTxPower(node), FeatureSet.Fcc.TxPower, ReadWriteStatus.Poll, node);
    }

    /// <summary>
    /// Constructs the set transmit power script.
    /// </summary>
    /// <param name="txPower">The transmit power.</param>
    /// <param name="node">The node.</param>
    internal void QueueTxPowerWrite(int txPower, NetworkNode node)
    {
        // TxPower has only the 0..255 byte check; no narrower range is applied.
        var txPowerByte = this.ConvertIntegerToByte(txPower, "TxPower");
        base.FeatureData[FeatureSet.Fcc.TxPower].Clear();
        QueueAction(() => { this.WriteTxPower(txPowerByte, node); }, FeatureSet.Fcc.TxPower, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Constructs a FccFeatureScript's Polling script data to read the Light Output.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueLightLevelRead(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Fcc.LightLevel].Clear();
        QueueAction(() => { this.ReadLightLevel(node); }, FeatureSet.Fcc.LightLevel, ReadWriteStatus.Poll, node);
    }

    /// <summary>
    /// Constructs the set light output script.
    /// </summary>
    /// <param name="lightLevel">The light level.</param>
    /// <param name="node">The node.</param>
    /// <exception cref="System.ArgumentException">
    /// </exception>
    internal void QueueLightLevelWrite(int lightLevel, NetworkNode node)
    {
        // Values outside 0..255 throw here; the check below then rejects only 255, because the
        // highest allowed level is 0xFE (254).
        var lightLevelByte = this.ConvertIntegerToByte(lightLevel, "LightLevel");
        // These bounds match LightLevelLimit; 0 and 254 are both allowed.
        byte[] data = { (byte)0x00, (byte)0xFE };

        // LightLevel must be between LowestLightLevel and HighestLightLevel
        if (!this.InBetweenValues(
            lightLevelByte,
            data[0],
            data[1]))
        {
            // The message shows the limits as hex bytes, "00-FE".
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    "LightLevel" + lightLevel.ToString("n0") + "'",
                    BitConverter.ToString(data)));
        }

        base.FeatureData[FeatureSet.Fcc.LightLevel].Clear();
        base.QueueAction(() => { this.WriteLightLevel(lightLevelByte, node); }, FeatureSet.Fcc.LightLevel, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Constructs a FccFeatureScript's Polling script data to read the Crc.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueCrcRead(NetworkNode node)
    {
        base.FeatureData[FeatureSet.Fcc.Crc].Clear();
        QueueAction(() => { this.ReadCrcStatus(node); }, FeatureSet.Fcc.Crc, ReadWriteStatus.Poll, node);
    }

    /// <summary>
    /// Constructs the script that reads the Crc value.
    /// </summary>
    /// <param name="node">The NetworkNode.</param>
    internal void QueueCrcWrite(NetworkNode node)
    {
        // This queues a Crc value read under a Write status, then clears the table after queuing,
        // the same order as the enabled and channel reads.
        QueueAction(() => { this.ReadCrcValue(node); }, FeatureSet.Fcc.Crc, ReadWriteStatus.Write, node);
        base.FeatureData[FeatureSet.Fcc.Crc].Clear();
    }

    /// <summary>
    /// Adds the enabled fcc.
    /// </summary>
    /// <param name="enableFcc">if set to <c>true</c> [enable FCC].</param>
    protected void AddEnabledRow(bool enableFcc)
    {
        // Each Add call appends one row and never replaces one; the table holds a single value
        // only because every Queue method clears it first.
        base.FeatureData[FeatureSet.Fcc.Enabled].Rows.Add(enableFcc);
    }

    /// <summary>
    /// Adds the test identifier.
    /// </summary>
    /// <param name="fccTestIdByte">The fccTestId byte.</param>
    protected void AddTestIdRow(byte fccTestIdByte)
    {
        base.FeatureData[FeatureSet.Fcc.TestId].Rows.Add(fccTestIdByte);
    }

    /// <summary>
    /// Adds the zigbe channel byte value to the zigbee channel
    /// </summary>
    /// <param name="zigbeeChannelByte">The zigbee channel byte.</param>
    protected void AddZigbeeChannelRow(byte zigbeeChannelByte)
    {
        base.FeatureData[FeatureSet.Fcc.ZigBeeChannel].Rows.Add(zigbeeChannelByte);
    }

    /// <summary>
    /// Adds the transmit power.
    /// </summary>
    /// <param name="txPowerByte">The tx power byte.</param>
    protected void AddTxPowerRow(byte txPowerByte)
    {
        base.FeatureData[FeatureSet.Fcc.TxPower].Rows.Add(txPowerByte);
    }

    /// <summary>
    /// Adds the light level.
    /// </summary>
    /// <param name="lightLevelByte">The light level byte.</param>
    protected void AddLightLevelRow(byte lightLevelByte)
    {
        base.FeatureData[FeatureSet.Fcc.LightLevel].Rows.Add(lightLevelByte);
    }

    /// <summary>
    /// Adds the crc value.
    /// </summary>
    /// <param name="crcValue">The crc value.</param>
    protected void AddCrcRow(byte crcValue)
    {
        base.FeatureData[FeatureSet.Fcc.Crc].Rows.Add(crcValue);
    }

    /// <summary>
    /// Creates the table.
    /// </summary>
    /// <param name="datatableNameFromFeature">The datatable name from feature.</param>
    /// <param name="dataColumnType">Type of the data column.</param>
    private void CreateTable(string datatableNameFromFeature, Type dataColumnType)
    {
        // Dictionary-style Add: creating a table a second time with the same name throws, so each
        // name is used once.
        base.FeatureData.Add(datatableNameFromFeature, this.CreateTableFeature(datatableNameFromFeature, dataColumnType));
    }

    /// <summary>
    /// Creates the table feature.
    /// </summary>
    /// <param name="datatableNameFromFeature">The datatable name from feature.</param>
    /// <param name="dataColumnType">Type of the data column.</param>
    /// <returns>
    /// The DataTable Object
    /// </returns>
    private DataTable CreateTableFeature(string datatableNameFromFeature, Type dataColumnType)
    {
        DataTable rc = new DataTable(datatableNameFromFeature);
        // The column has the same name as its table, so a value is read back by using the one key
        // for both table and column.
        rc.Columns.Add(datatableNameFromFeature, dataColumnType);
        return rc;
    }

    /// <summary>
    /// Inbetweens the values.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="low">The low.</param>
    /// <param name="high">The high.</param>
    /// <returns>
    /// True if value is within the low and high values
    /// </returns>
    private bool InBetweenValues(byte item, byte low, byte high)
    {
        // Both ends inclusive: item == low and item == high return true.
        return item >= low && item <= high;
    }

    /// <summary>
    /// Values the is.
    /// </summary>
    /// <typeparam name="T0">The type of the 0.</typeparam>
    /// <param name="item">The item.</param>
    /// <param name="set">The set.</param>
    /// <returns>
    /// Returns the true if the item in the set.
    /// </returns>
    private bool ValueIs<T0>(T0 item, params T0[] set)
    {
        // Contains uses the default equality of T0; an empty set returns false.
        return set.Contains(item);
    }

    /// <summary>
    /// Converts the integer to byte.
    /// </summary>
    /// <param name="convertFrom">The convert from.</param>
    /// <param name="nameOfParameter">The name of parameter.</param>
    /// <returns>
    /// The Converted Value to a byte.
    /// </returns>
    /// <exception cref="System.ArgumentException">Value is less than the specified values</exception>
    private byte ConvertIntegerToByte(int convertFrom, string nameOfParameter)
    {
        try
        {
            // Convert.ToByte throws OverflowException for any value below 0 or above 255, for
            // example -1 or 256; 0..255 converts unchanged.
            return Convert.ToByte(convertFrom);
        }
        catch (OverflowException exception)
        {
            // Only convertFrom is placed in the message; nameOfParameter is given but has no
            // placeholder. The message says "less than" even when the value overflows at the top,
            // such as 300. The OverflowException is kept as the inner exception.
            throw new ArgumentException(string.Format("Value of {0} is less than the specified values to be of a byte value", convertFrom, nameOfParameter), "convertFrom", exception);
        }
    }
}
