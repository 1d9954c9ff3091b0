/*
 * Reads and writes a device's selected interface and dimming curve, and reports read results as
 * rows in two single-column DataTables held in FeatureData. Each entry point clears its table and
 * queues a parameterless action under the table's key and a read or write status. The action comes
 * from a small capture object holding the script and arguments. When it runs, the interface is
 * read or written through a memory bank, unlocked before and locked after a write, while the
 * dimming curve goes through read and write commands. Read callbacks parse the reply and append
 * one row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;
using Utility.Types;

internal class InterfaceSelectionScript : FeatureScript {
    private const ushort INTERFACE_SELECTION_MB = 52074;

    private const byte INTERFACE_SELECTION_ADDR = 13;

    private const int SET_DTR_CMD = 257;

    private const int SELECT_DIM_CURVE_CMD = 393443;

    private const int QUERY_DIM_CURVE_CMD = 393454;

    /// <summary>
    /// Each table gets one column typed to match the value its row helper stores: the interface
    /// enum in one table and int in the other.
    /// </summary>
    public InterfaceSelectionScript(ICommunicationManager commManager) : base(commManager, (CancellationToken)null) {
        DataTable interfaceTable = new DataTable();
        interfaceTable.Columns.Add(InterfaceSelection.SelectedInterface, typeof(FeatureInterfaceSelection.InterfacesBrividex));
        base.FeatureData.Add(InterfaceSelection.SelectedInterface, interfaceTable);
        DataTable dimmingCurveTable = new DataTable();
        dimmingCurveTable.Columns.Add(InterfaceSelection.DaliDimmingCurve, typeof(int));
        base.FeatureData.Add(InterfaceSelection.DaliDimmingCurve, dimmingCurveTable);
    }

    /// <summary>
    /// Reports the one memory bank that the interface read and write use, taken from the same
    /// ConstantTable entry.
    /// </summary>
    public override List<ushort> UsedMemoryBanks() {
        return new List <ushort> () {
            ((ushort)ConstantTable.bv(5))
        };
    }

    /// <summary>
    /// Clearing before queueing means any row present once the read has run comes from this read's
    /// callback.
    /// </summary>
    internal void RefreshSelectedInterface(NetworkNode node) {
        InterfaceSelectionScript.SelectedInterfaceReadCapture capture = new InterfaceSelectionScript.SelectedInterfaceReadCapture();
        capture.Owner = this;
        capture.node = node;
        base.FeatureData[InterfaceSelection.SelectedInterface].Clear();
        base.QueueAction(new Action(capture.InvokeReadSelectedInterface), InterfaceSelection.SelectedInterface, ((ReadWriteStatus)ConstantTable.bv(2)), capture.node);
    }

    internal void SetSelectedInterface(FeatureInterfaceSelection.InterfacesBrividex selectedInterface, NetworkNode node) {
        InterfaceSelectionScript.SelectedInterfaceWriteCapture capture = new InterfaceSelectionScript.SelectedInterfaceWriteCapture();
        capture.Owner = this;
        capture.selectedInterface = selectedInterface;
        capture.node = node;
        base.FeatureData[InterfaceSelection.SelectedInterface].Clear();
        // Same clear-then-queue pattern as the read, but with the write status. No row is added by
        // the write path itself.
        base.QueueAction(new Action(capture.InvokeWriteSelectedInterface), InterfaceSelection.SelectedInterface, ((ReadWriteStatus)ConstantTable.bv(3)), capture.node);
    }

    internal void RefreshDimmingCurve(NetworkNode node) {
        InterfaceSelectionScript.DimmingCurveReadCapture capture = new InterfaceSelectionScript.DimmingCurveReadCapture();
        capture.Owner = this;
        capture.node = node;
        base.FeatureData[InterfaceSelection.DaliDimmingCurve].Clear();
        base.QueueAction(new Action(capture.InvokeReadDimmingCurve), InterfaceSelection.DaliDimmingCurve, ((ReadWriteStatus)ConstantTable.bv(2)), capture.node);
    }

    internal void SetDimmingCurve(int dimCurve, NetworkNode node) {
        InterfaceSelectionScript.DimmingCurveWriteCapture capture = new InterfaceSelectionScript.DimmingCurveWriteCapture();
        capture.Owner = this;
        capture.dimCurve = dimCurve;
        capture.node = node;
        // Out-of-range values throw before the table is cleared or anything is queued, so a
        // rejected call leaves the previous result in place.
        if (capture.dimCurve < ConstantTable.bv(0) || capture.dimCurve > ConstantTable.bv(1)) {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringResourceLoader.LookupString(29691), StringResourceLoader.LookupString(29589)));
        }
        base.FeatureData[InterfaceSelection.DaliDimmingCurve].Clear();
        base.QueueAction(new Action(capture.InvokeWriteDimmingCurve), InterfaceSelection.DaliDimmingCurve, ((ReadWriteStatus)ConstantTable.bv(3)), capture.node);
    }

    /// <summary>
    /// The value goes into an array sized and indexed from ConstantTable to match the table's
    /// single column.
    /// </summary>
    private void AddSelectedInterfaceRow(FeatureInterfaceSelection.InterfacesBrividex selectedInterface) {
        DataRowCollection rows = base.FeatureData[InterfaceSelection.SelectedInterface].Rows;
        object[] values = new object[ConstantTable.bv(1)];
        values[ConstantTable.bv(0)] = selectedInterface;
        rows.Add(values);
    }

    private void ReadSelectedInterface(NetworkNode node) {
        base.ReadMemoryBank((ushort)ConstantTable.bv(5), ((byte)ConstantTable.bv(6)), ((byte)ConstantTable.bv(1)), new Action<CommunicationMessage>(OnSelectedInterfaceRead), node);
    }

    /// <summary>
    /// The cast to byte keeps only the low eight bits of the enum value, so 257 would be written as
    /// 1.
    /// </summary>
    private void WriteSelectedInterface(FeatureInterfaceSelection.InterfacesBrividex selectedInterface, NetworkNode node) {
        int value = ((int)selectedInterface);
        // Unlock, write and lock all target the same bank entry and run in that order within one
        // queued action.
        base.UnlockMemoryBank((ushort)ConstantTable.bv(5), node);
        int memoryBank = ConstantTable.bv(5);
        int address = ConstantTable.bv(6);
        byte[] data = new byte[ConstantTable.bv(1)];
        data[ConstantTable.bv(0)] = (byte)value;
        base.WriteMemoryBank(((ushort)memoryBank), ((byte)address), data, node);
        base.LockMemoryBank((ushort)ConstantTable.bv(5), node);
    }

    private void OnSelectedInterfaceRead(CommunicationMessage message) {
        int value = message.Data[ConstantTable.bv(0)];
        // Bytes outside the accepted range are stored as -1 rather than as an arbitrary enum
        // value.
        if (value < ConstantTable.bv(0) || value > ConstantTable.bv(4)) {
            value = -1;
        }
        AddSelectedInterfaceRow(((FeatureInterfaceSelection.InterfacesBrividex)value));
    }

    /// <summary>
    /// Unlike the interface, the dimming curve is read through a command rather than a memory bank.
    /// </summary>
    private void ReadDimmingCurve(NetworkNode node) {
        base.ReadCommand(ConstantTable.bv(7), new Action<CommunicationMessage>(OnDimmingCurveRead), node);
    }

    /// <summary>
    /// Sends the curve value with one command, then a second command whose buffer is all zeros,
    /// because a new byte array starts zeroed.
    /// </summary>
    private void WriteDimmingCurve(int dimCurve, NetworkNode node) {
        int command = ConstantTable.bv(8);
        byte[] data = new byte[ConstantTable.bv(1)];
        data[ConstantTable.bv(0)] = ((byte)dimCurve);
        base.WriteCommand(command, data, node);
        base.WriteCommand(ConstantTable.bv(9), new byte[ConstantTable.bv(1)], node);
    }

    /// <summary>
    /// The reply value is stored without a range check, unlike the interface read.
    /// </summary>
    private void OnDimmingCurveRead(CommunicationMessage message) {
        int value = message.Data[ConstantTable.bv(0)];
        AddDimmingCurveRow(value);
    }

    private void AddDimmingCurveRow(int dimCurve) {
        DataRowCollection rows = base.FeatureData[InterfaceSelection.DaliDimmingCurve].Rows;
        object[] values = new object[ConstantTable.bv(1)];
        values[ConstantTable.bv(0)] = dimCurve;
        rows.Add(values);
    }

    /// <summary>
    /// Holds the script and node so that a parameterless Action can be queued and later call the
    /// private read with the values given at queue time.
    /// </summary>
    private sealed class SelectedInterfaceReadCapture {
        public InterfaceSelectionScript Owner;

        public NetworkNode node;

        public SelectedInterfaceReadCapture() {
        }

        internal void InvokeReadSelectedInterface() {
            Owner.ReadSelectedInterface(node);
        }
    }

    /// <summary>
    /// Captures the requested interface along with the script and node, so the write uses the value
    /// passed when it was queued.
    /// </summary>
    private sealed class SelectedInterfaceWriteCapture {
        public InterfaceSelectionScript Owner;

        public FeatureInterfaceSelection.InterfacesBrividex selectedInterface;

        public NetworkNode node;

        public SelectedInterfaceWriteCapture() {
        }

        internal void InvokeWriteSelectedInterface() {
            Owner.WriteSelectedInterface(selectedInterface, node);
        }
    }

    /// <summary>
    /// Captures the script and node for the queued dimming-curve read.
    /// </summary>
    private sealed class DimmingCurveReadCapture {
        public InterfaceSelectionScript Owner;

        public NetworkNode node;

        public DimmingCurveReadCapture() {
        }

        internal void InvokeReadDimmingCurve() {
            Owner.ReadDimmingCurve(node);
        }
    }

    /// <summary>
    /// Captures the already range-checked curve value for the queued command write.
    /// </summary>
    private sealed class DimmingCurveWriteCapture {
        public InterfaceSelectionScript Owner;

        public int dimCurve;

        public NetworkNode node;

        public DimmingCurveWriteCapture() {
        }

        internal void InvokeWriteDimmingCurve() {
            Owner.WriteDimmingCurve(dimCurve, node);
        }
    }
}
