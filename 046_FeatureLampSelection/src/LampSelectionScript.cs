/*
 * Reads and sets the lamp of a network node through memory-bank reads and a generic command write,
 * and publishes the results in two DataTables held in FeatureData. Each entry point clears its
 * table at once and queues the bus work. The reply handlers later fill the tables through
 * AddAvailableLamp and AddSelectedLamp. Available lamps are found by reading the lamp type address
 * again and again, one entry per reply, until a label and version pair repeats. Known type numbers
 * map to display names from the constructor's dictionary, and all others share a generic label.
 */
using CommLayerInterface;
using FeatureGenerics.Scripts;
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using Utility;
using Utility.Constants;
using NetworkLayout;
using FeatureLampSelection;

internal class LampSelectionScript : LampSelectionScriptBase
{
    #region Private constants
    private const ushort FEATURE_MB = 0xCAC3;
    /// <summary>
    /// Start of three bytes: the lamp number high byte, then the low byte, then the version.
    /// </summary>
    private const byte LAMP_SELECTED_ADDR = 31;
    /// <summary>
    /// This address contains the type enum of the currently selected lamp.
    /// </summary>
    private const byte LAMP_TYPE_ADDR = 34;
    /// <summary>
    /// We have a generic command that can be used for multiple purposes
    /// </summary>
    private const ushort GENERIC_CMD_MB = 0xCAC2;
    /// <summary>
    /// Command id sent through GENERIC_CMD_MB when a lamp is set.
    /// </summary>
    private const byte VALUES_CMD = 111;
    private const int EEPROM_TABLE = 8000;
    #endregion

    /// <summary>
    /// Maps a lamp type number to its display name. Dictionary.Add throws on a repeated key, so
    /// each type constant added in the constructor must be distinct.
    /// </summary>
    private readonly Dictionary<int, string> _lampTypes = new Dictionary<int, string>();
    /// <summary>
    /// Holds the keys (label plus "$$" plus version) seen in the current reload; a repeated key
    /// ends the read loop.
    /// </summary>
    private readonly List<string> _retreivedTypes = new List<string>();

    public LampSelectionScript(ICommunicationManager commManager) : base(commManager)
    {
        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_H_TYPE, Strings.LampType_Goods_Out_H_Type);
        _lampTypes.Add(
            GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_SINGLE_LINE_H_COMPACT_TYPE,
            Strings.LampType_Goods_Out_Single_Line_H_Compact_Type);
        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_H_COMPACT, Strings.LampType_Goods_Out_H_Compact);
        _lampTypes.Add(
            GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_CALIBRATION_ALIGNMENT,
            Strings.LampType_Goods_Out_Calibration_Alignment);
        
        _lampTypes.Add(
            GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_A_STAR_Plus, Strings.LampType_Goods_Out_A_STAR_Plus);

        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_S, Strings.LampType_Goods_Out_S);

        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_S_COMPACT, Strings.LampType_Goods_Out_S_Compact);
        
        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_SINGLE_LINE_S_COMPACT, Strings.LampType_Goods_Out_Single_Line_S_Compact);

        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_SHORT, Strings.LampType_Goods_Out_Short);

        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_LONG, Strings.LampType_Goods_Out_Long);
        _lampTypes.Add(GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_A_STAR, Strings.LampType_Goods_Out_A_STAR);

        _lampTypes.Add(
            GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_SHORT_SINGLE_LINE, Strings.LampType_Goods_Out_Short_Single_Line);

        _lampTypes.Add(
            GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_LONG_DOUBLE_LINE, Strings.LampType_Goods_Out_Long_Double_Line);
        _lampTypes.Add(
            GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_GOODS_OUT_SPOTLIGHT, Strings.LampType_Goods_Out_Spotlight);

        // Columns are lamp number, display name and version, in the order AddAvailableLamp passes
        // to Rows.Add.
        DataTable availableLampsTable = new DataTable(FeatureSet.LampSelection.AvailableLamps);
        availableLampsTable.Columns.Add(FeatureSet.LampSelection.LampNumberColumn, typeof(int));
        availableLampsTable.Columns.Add(FeatureSet.LampSelection.LampTypeColumn, typeof(string));
        availableLampsTable.Columns.Add(FeatureSet.LampSelection.LampVersionColumn, typeof(int));
        FeatureData.Add(FeatureSet.LampSelection.AvailableLamps, availableLampsTable);

        // Holds the selected lamp's number and version; RetrieveSelectedLamp and SelectLamp empty it
        // before queuing their work.
        DataTable selectedLampTable = new DataTable(FeatureSet.LampSelection.SelectedLamp);
        selectedLampTable.Columns.Add(FeatureSet.LampSelection.LampNumberColumn, typeof(int));
        selectedLampTable.Columns.Add(FeatureSet.LampSelection.LampVersionColumn, typeof(int));
        FeatureData.Add(FeatureSet.LampSelection.SelectedLamp, selectedLampTable);
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FEATURE_MB };
    }

    internal override void RetrieveAvailableLamps(NetworkNode node)
    {
        FeatureData[FeatureSet.LampSelection.AvailableLamps].Clear();
        QueueAction(() => ReloadLampTypes(node), FeatureSet.LampSelection.AvailableLamps, ReadWriteStatus.Read, node);
    }

    internal override void RetrieveSelectedLamp(NetworkNode node)
    {
        FeatureData[FeatureSet.LampSelection.SelectedLamp].Clear();
        QueueAction(() => ReadSelectedLampBank(node), FeatureSet.LampSelection.SelectedLamp, ReadWriteStatus.Read, node);
    }

    internal override void SelectLamp(int selectedLampId, int selectedLampVersion, NetworkNode node)
    {
        // Accepts the known types plus the slim LED type; anything else throws before the table is
        // cleared or any work is queued.
        if (!_lampTypes.ContainsKey(selectedLampId) && selectedLampId != GoodsOutEmbeddedLamps.TYPES.LAMP_TYPE_SLIM_LED)
        {
            throw new ArgumentException(Strings.CaptionText);
        }
        FeatureData[FeatureSet.LampSelection.SelectedLamp].Clear();
        QueueAction(
            () => SendSetLampCommand(selectedLampId, selectedLampVersion, node),
            FeatureSet.LampSelection.SelectedLamp,
            ReadWriteStatus.Write,
            node);
    }

    protected override void AddAvailableLamp(int lampNumber, string lampType, int lampVersion)
    {
        FeatureData[FeatureSet.LampSelection.AvailableLamps].Rows.Add(lampNumber, lampType, lampVersion);
    }

    protected override void AddSelectedLamp(int selectedLampId, int selectedLampVersion)
    {
        FeatureData[FeatureSet.LampSelection.SelectedLamp].Rows.Add(selectedLampId, selectedLampVersion);
    }

    protected override void ReloadLampTypes(NetworkNode node)
    {
        _retreivedTypes.Clear();
        RetrieveLampsFromGenericCommand(node);
    }

    protected override void ReadSelectedLampBank(NetworkNode node)
    {
        // Reads three bytes, which HandleSelectedLampRetrievedMessage decodes.
        ReadMemoryBank(FEATURE_MB, LAMP_SELECTED_ADDR, 3, HandleSelectedLampRetrievedMessage, node);
    }

    protected override void SendSetLampCommand(int lampId, int lampVersion, NetworkNode node)
    {
        // The write layout is version first, then the number's high and low byte, unlike the read
        // layout. For example, lampId 300 with version 5 gives {5, 0x01, 0x2C}. Convert.ToByte
        // throws OverflowException for a version outside 0 to 255.
        byte[] lampConfig = new byte[3];
        lampConfig[2] = Convert.ToByte(lampId & 0xFF);
        lampConfig[1] = Convert.ToByte((lampId >> 8) & 0xFF);
        lampConfig[0] = Convert.ToByte(lampVersion);

        WriteCommandEntry(GENERIC_CMD_MB, VALUES_CMD, lampConfig, node, true);
    }

    #region Private functions

    private void RetrieveLampsFromGenericCommand(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, LAMP_TYPE_ADDR, 3, message => HandleGenericCommandRetrieveMessage(message, node), node); // get the currently selected lamp type
    }

    private void HandleSelectedLampRetrievedMessage(CommunicationMessage message)
    {
        // A failed read leaves the selected lamp table empty, since RetrieveSelectedLamp already
        // cleared it.
        if (message.Result != Result.Ok)
            return;
        // The lamp number is big-endian: bytes 0x01 and 0x2C give 256 + 44 = 300. Byte 2 is passed
        // on as the version.
        int lampNumber = (message.Data[0] << 8) + message.Data[1];
        int len = message.Data[2];
        AddSelectedLamp(lampNumber, len);
    }

    private void HandleGenericCommandRetrieveMessage(CommunicationMessage message, NetworkNode node)
    {
        if (message.Result != Result.Ok)
            return;
        int lampNumber = (message.Data[0] << 8) + message.Data[1];
        // Every unknown number gets the same generic label, so two unknown numbers with equal
        // versions form one key and stop the loop.
        var lampType = _lampTypes.ContainsKey(lampNumber) ? _lampTypes[lampNumber] : Strings.Generic_EEPROM_Lamp;
        var length = message.Data[2];

        // Each new pair triggers another read; the first repeated pair returns without reading,
        // which ends the enumeration.
        if (!_retreivedTypes.Contains(lampType + "$$" + length))
        {
            // Number 0 is neither recorded nor added, but the read is still repeated.
            if (lampNumber != 0)
            {
                _retreivedTypes.Add(lampType + "$$" + length);
                AddAvailableLamp(lampNumber, lampType, length);
            }
            RetrieveLampsFromGenericCommand(node);
        }
    }

    #endregion
}
