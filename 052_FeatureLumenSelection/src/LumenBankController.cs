/*
 * Reads and writes three lumen-selection settings (correction flag, lumen level, output ratio) in
 * one memory bank of a network node. Each node-changed hook reads a region of that bank and routes
 * the reply to a handler that decodes it and adds a row through the base class. Each value-changed
 * hook unlocks the bank, writes the encoded value and locks it again.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

class LumenBankController : LumenSelectionFeatureBase {
    public LumenBankController(ICommunicationManager commManager) : base(commManager) {
    }

    public override List<ushort> UsedMemoryBanks() {
        return new List<ushort>() { (ushort)ConstantProvider.GetInt(6) };
    }


    protected override void OnCorrectionNodeChanged(NetworkNode node) {
        ReadMemoryBank((ushort)ConstantProvider.GetInt(6), (byte)ConstantProvider.GetInt(7), (byte)ConstantProvider.GetInt(0), new Action<CommunicationMessage>(HandleCorrectionMessage), node);
    }


    protected override void OnLumenLevelNodeChanged(NetworkNode node) {
        ReadMemoryBank((ushort)ConstantProvider.GetInt(6), (byte)ConstantProvider.GetInt(4), (byte)ConstantProvider.GetInt(3), new Action<CommunicationMessage>(HandleWordMessage), node);
    }

    protected override void OnOutputRatioNodeChanged(NetworkNode node) {
        ReadMemoryBank((ushort)ConstantProvider.GetInt(6), (byte)ConstantProvider.GetInt(8), (byte)ConstantProvider.GetInt(0), new Action<CommunicationMessage>(HandleByteMessage), node);
    }

    protected override void OnCorrectionEnabledChanged(bool lumenCorrectionEnabled, NetworkNode node) {
        // Enabled and disabled map to two different constants, and the chosen one is stored as the
        // single byte written below.
        byte correctionEnabled = (byte)(lumenCorrectionEnabled ? ConstantProvider.GetInt(0) : ConstantProvider.GetInt(1));
        UnlockMemoryBank((ushort)ConstantProvider.GetInt(6), node);
        byte[] data = new byte[ConstantProvider.GetInt(0)];
        data[ConstantProvider.GetInt(1)] = correctionEnabled;
        WriteMemoryBank((ushort)ConstantProvider.GetInt(6), (byte)ConstantProvider.GetInt(7), data, node);
        LockMemoryBank((ushort)ConstantProvider.GetInt(6), node);
    }

    protected override void OnLumenLevelChanged(int value, NetworkNode node) {
        // Convert.ToUInt16 throws OverflowException for values below 0 or above 65535, so
        // out-of-range levels never reach the bank.
        byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
        // Reversing on little-endian hosts puts the high byte first, so the bank receives the
        // level in big-endian order on any host.
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);

        // Every setter keeps the same order on the same bank: unlock, write, lock.
        UnlockMemoryBank((ushort)ConstantProvider.GetInt(6), node);
        WriteMemoryBank((ushort)ConstantProvider.GetInt(6), (byte)ConstantProvider.GetInt(4), bytes, node);
        LockMemoryBank((ushort)ConstantProvider.GetInt(6), node);
    }

    protected override void OnOutputRatioChanged(int value, NetworkNode node) {
        UnlockMemoryBank((ushort)ConstantProvider.GetInt(6), node);
        byte[] data = new byte[ConstantProvider.GetInt(0)];
        // The cast keeps only the low byte, so in an unchecked context 300 is written as 44.
        data[ConstantProvider.GetInt(1)] = (byte)value;
        WriteMemoryBank((ushort)ConstantProvider.GetInt(6), (byte)ConstantProvider.GetInt(8), data, node);
        LockMemoryBank((ushort)ConstantProvider.GetInt(6), node);
    }

    protected override void HandleCorrectionMessage(CommunicationMessage message) {
        byte[] temp = new byte[ConstantProvider.GetInt(0)];
        // Only one reply byte is copied, and BitConverter.ToBoolean yields true for any nonzero
        // byte.
        temp[ConstantProvider.GetInt(1)] = message.Data[ConstantProvider.GetInt(1)];
        AddCorrectionEnabledRow(BitConverter.ToBoolean(temp, ConstantProvider.GetInt(1)));
    }

    protected override void HandleWordMessage(CommunicationMessage message) {
        byte[] temp = new byte[ConstantProvider.GetInt(3)];
        // The two reply bytes trade places before conversion, mirroring the byte reversal applied
        // when the level is written.
        temp[ConstantProvider.GetInt(1)] = message.Data[ConstantProvider.GetInt(0)];
        temp[ConstantProvider.GetInt(0)] = message.Data[ConstantProvider.GetInt(1)];
        AddLumenLevelRow((int)BitConverter.ToUInt16(temp, ConstantProvider.GetInt(1)));
    }

    protected override void HandleByteMessage(CommunicationMessage message) {
        // The ratio comes from a single reply byte, so it always falls between 0 and 255.
        AddOutputRatioRow((int)message.Data[ConstantProvider.GetInt(1)]);
    }
}
