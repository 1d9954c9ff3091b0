/*
 * Reads and writes a node's lamp configuration through a device memory bank and exposes the
 * results as two DataTables in FeatureData, one for available lamps and one for the selected lamp.
 * Each entry point clears its table and queues a read or write action for the node. Reading
 * available lamps is a callback chain: one byte gives the number of lamp tables, which is kept in
 * a field and counted down as two-byte type reads arrive. A dictionary of known type ids supplies
 * display names and limits which ids SelectLamp accepts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureLampSelection;
using NetworkLayout;
using Utility;

internal class LampSelectionFeature : LampSelectionScriptBase
{

    #region constants

    private const UInt16 FEATURE_MB = 0xc80d;
    private const byte LAMP_SELECTED_ADDR = 0x07;
    private const byte LAMP_TYPE_ADDR = 0x09;
    private const byte NUMBER_OF_LAMP_TABLES_ADDR = 0x06;
    private const UInt16 GENERIC_CMD_MB = 0xC802;
    private const byte VALUES_CMD = 0x0a;

    #endregion

    #region fields

    private Int32 _numberOfLampTables;
    private readonly Dictionary<Int32, string> _lampTypes = new Dictionary<int, string>();

    #endregion

    #region constructors

    public LampSelectionFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        // Type ids read from the device are looked up here for display, and SelectLamp accepts
        // only ids that are keys here. For example, 0x000E is absent, so it would show as not
        // available and be refused, while 0x000D is present and passes.
        _lampTypes.Add(0x0001, Strings.TypeKG16or21);
        _lampTypes.Add(0x0002, Strings.TypeKG08);
        _lampTypes.Add(0x0003, Strings.TypeKG12);
        _lampTypes.Add(0x0004, Strings.TypeLJ200);
        _lampTypes.Add(0x0005, Strings.TypeKG16or21New);
        _lampTypes.Add(0x0006, Strings.TypeKG16or21Extended);
        _lampTypes.Add(0x0007, Strings.TypeAqueduct);
        _lampTypes.Add(0x0008, Strings.TypeTrainMaster);
        _lampTypes.Add(0x0009, Strings.TypeKG12SP);
        _lampTypes.Add(0x000A, Strings.TypeKG12SX);
        _lampTypes.Add(0x000B, Strings.TypeAColabiForward);
        _lampTypes.Add(0x000C, Strings.TypeAColabiBackwards);
        _lampTypes.Add(0x000F, Strings.TypeAColabiForwardFast);
        _lampTypes.Add(0x0010, Strings.TypeAColabiBackwardsFast);
        _lampTypes.Add(0x0011, Strings.TypeKG20BMultiPlexer);
        _lampTypes.Add(0x0012, Strings.TypeKG20XMultiPlexer);
        _lampTypes.Add(0x0013, Strings.TypeMKG16or21);
        _lampTypes.Add(0x0014, Strings.TypeMKG16or21Extended);
        _lampTypes.Add(0x000D, Strings.NoValidLampType);

        // Column order matters: AddAvailableLamp and AddSelectedLamp add rows by position, filling
        // LampId, LampName, LampVersion and LampId, LampVersion in that order.
        DataTable availableLampsTable = new DataTable(FeatureSet.GenericLampSelection.AvailableLamps);
        availableLampsTable.Columns.Add("LampId", typeof(int));
        availableLampsTable.Columns.Add("LampName", typeof(string));
        availableLampsTable.Columns.Add("LampVersion", typeof (Int32));
        FeatureData.Add(FeatureSet.GenericLampSelection.AvailableLamps, availableLampsTable);


        DataTable selectedLampTable = new DataTable(FeatureSet.GenericLampSelection.SelectedLamp);
        selectedLampTable.Columns.Add("LampId", typeof(int));
        selectedLampTable.Columns.Add("LampVersion", typeof(int));
        FeatureData.Add(FeatureSet.GenericLampSelection.SelectedLamp, selectedLampTable);
       
    }

    #endregion

    #region methods

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>{FEATURE_MB};
    }

    internal override void RetrieveAvailableLamps(NetworkNode node)
    {
        // The table is cleared before queuing, so it stays empty if the count read fails or
        // reports zero lamp tables.
        FeatureData[FeatureSet.GenericLampSelection.AvailableLamps].Clear();
        Action readAvailableLampsAction = () => ReloadLampTypes(node);
        QueueAction(readAvailableLampsAction, FeatureSet.GenericLampSelection.AvailableLamps, ReadWriteStatus.Fetch, node);
    }

    internal override void RetrieveSelectedLamp(NetworkNode node)
    {
        FeatureData[FeatureSet.GenericLampSelection.SelectedLamp].Clear();
        Action readSelectedLampAction = () => ReadSelectedLampBank(node);
        QueueAction(readSelectedLampAction, FeatureSet.GenericLampSelection.SelectedLamp, ReadWriteStatus.Fetch, node);
    }

    internal override void SelectLamp(int selectedLampId, int selectedLampVersion, NetworkNode node)
    {
        // The id is checked before anything is cleared or queued, so an unknown id leaves the
        // selected-lamp table as it was.
        if(!_lampTypes.ContainsKey(selectedLampId))
        {
            throw new ArgumentException(Strings.CaptionText);
        }

        FeatureData[FeatureSet.GenericLampSelection.SelectedLamp].Clear();
        Action writeSelectedLampAction = () => SendSetLampCommand(selectedLampId, selectedLampVersion, node);

        QueueAction(writeSelectedLampAction, FeatureSet.GenericLampSelection.SelectedLamp, ReadWriteStatus.Write, node);
    }

    protected override void ReloadLampTypes(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, NUMBER_OF_LAMP_TABLES_ADDR, 0x01, message => ReadAvailableLampsNumberOfLampsMessageReceived(message, node), node);
    }

    private void ReadAvailableLampsNumberOfLampsMessageReceived(CommunicationMessage message, NetworkNode node)
    {
        if(message.Result == Result.OK)
        {
            // Only the first byte of the one-byte read is used, so the count ranges from 0 to 255.
            // Zero ends retrieval without any type read.
            _numberOfLampTables = message.Data[0];
            if (_numberOfLampTables > 0)
            {
                ReadAvailableLampsParseLamp(node);
            }
        }
    }

    private void ReadAvailableLampsParseLamp(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, LAMP_TYPE_ADDR, 0x02, message => ReadAvailableLampsLampTypeMessageReceived(message, node), node);
    }

    private void ReadAvailableLampsLampTypeMessageReceived(CommunicationMessage message, NetworkNode node)
    {
        if (message.Result == Result.OK)
        {
            // Byte 0 is the type id and byte 1 its version. An id missing from the dictionary is
            // still added, with the not-available text as its name.
            int typeId = message.Data[0];
            string lampType = _lampTypes.ContainsKey(typeId) ? _lampTypes[typeId] : CommonStrings.NotAvailable;
            int version = message.Data[1];
            AddAvailableLamp(typeId, lampType, version);
            // Each successful reply adds a row, decrements the counter and, while it is still above
            // zero, issues the next read. A failed reply ends the chain.
            _numberOfLampTables -= 1;
            if (_numberOfLampTables > 0)
            {
                ReadAvailableLampsParseLamp(node);
            }
        }
    }

    protected override void AddAvailableLamp(int lampNumber, string lampType, int lampVersion)
    {
        FeatureData[FeatureSet.GenericLampSelection.AvailableLamps].Rows.Add(lampNumber, lampType, lampVersion);
    }

    protected override void AddSelectedLamp(int selectedLampId, int selectedLampVersion)
    {
        FeatureData[FeatureSet.GenericLampSelection.SelectedLamp].Rows.Add(selectedLampId, selectedLampVersion);
    }


    protected override void ReadSelectedLampBank(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, LAMP_SELECTED_ADDR, 0x02, ReadSelectedLampMessageReceived, node);
    }

    /// <summary>
    /// A failed read returns without adding a row, so the table cleared by RetrieveSelectedLamp
    /// stays empty.
    /// </summary>
    private void ReadSelectedLampMessageReceived(CommunicationMessage message)
    {
        if (message.Result != Result.OK)
        {
            return;
        }
        int selectedLampId = message.Data[0];
        int selectedLampVersion = message.Data[1];
        AddSelectedLamp(selectedLampId, selectedLampVersion);
    }

    protected override void SendSetLampCommand(int lampId, int lampVersion, NetworkNode nd)
    {
        // The bytes are filled as id then version and then reversed, so the version is sent first:
        // id 3 with version 2 gives {3, 2}, which becomes {2, 3}. Convert.ToByte throws
        // OverflowException for values outside 0 to 255.
        byte[] data = new byte[2];
        data[0x01] = Convert.ToByte(lampVersion);
        data[0x00] = Convert.ToByte(lampId);
        Array.Reverse(data);
        WriteCommandEntry(GENERIC_CMD_MB, VALUES_CMD, data, nd, true);
    }
    #endregion
}
