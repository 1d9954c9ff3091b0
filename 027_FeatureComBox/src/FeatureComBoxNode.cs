/*
 * Mirrors a block of device parameters held in memory bank 11 into an int array indexed by
 * parameter. Clearing the values resets every slot to -1 and requests ten reads, each routed to
 * HandleMessage. ParseMessage decodes a reply by its address into a slot and, on the 0x1c reply,
 * adds the array as a row. Writing sends the same ten addresses from a caller-supplied array
 * between an unlock and a lock of the bank, using the same slot-to-address mapping as parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureComBox;
using FeatureGenerics;
using NetworkLayout;

class FeatureComBoxNode : ComBoxScriptBase
{
    private const UInt16 ComBoxMemoryBank = 11;

    public FeatureComBoxNode(ICommunicationManager commManager) : base(commManager)
    {
        // One slot per name in ComBoxParameters; slots hold 0 until ResetValues runs.
        _values = new int[Enum.GetNames(typeof(ComBoxParameters)).Length];
    }
    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16> { ComBoxMemoryBank };
    }


    private void ResetValues()
    {
        for (int i = 0; i < _values.Length; i++)
        {
            // -1 marks a slot whose reply has not been parsed yet.
            _values[i] = -1;
        }
    }

    /// <summary>
    /// Get All Values from the Device
    /// </summary>
    protected override void OnValuesCleared(NetworkNode node)
    {
        ResetValues();

        // Addresses 0x17 and 0x1c are read as four and three bytes, the rest as one byte each.
        ReadMemoryBank(ComBoxMemoryBank, 0x13, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x14, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x15, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x16, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x17, 0x04, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x18, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x19, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x1a, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x1b, 0x01, HandleMessage, node);
        ReadMemoryBank(ComBoxMemoryBank, 0x1c, 0x03, HandleMessage, node);
    }


    /// <summary>
    /// Set the Values in the Device
    /// </summary>
    protected override void OnValuesWritten(int[] values, NetworkNode node)
    {
        // Multi-byte values go out big-endian: values[3] = 0x123456 gives wordBytes 0x12, 0x34, 0,
        // 0x56, and values[5] = 0x0102 gives multBytes 0x01, 0x02, 0; the byte casts drop any
        // higher bits.
        byte[] wordBytes = new byte[0x04];
        byte[] multBytes = new byte[0x03];

        var word = values[3];
        wordBytes[0] = (byte)(word >> 16);
        wordBytes[1] = (byte)(word >> 8);
        wordBytes[3] = (byte)word;

        var mult = values[5];
        multBytes[0] = (byte)(mult >> 8);
        multBytes[1] = (byte)mult;

        // unlock the key
        UnlockMemoryBank(ComBoxMemoryBank, node);

        // Convert.ToByte throws OverflowException for values outside 0..255, including the -1 left
        // by ResetValues, so single-byte slots must be filled before writing.
        WriteMemoryBank(ComBoxMemoryBank, 0x13, new byte[] { System.Convert.ToByte(values[1]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x14, new byte[] { System.Convert.ToByte(values[10]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x15, new byte[] { System.Convert.ToByte(values[9]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x16, new byte[] { System.Convert.ToByte(values[8]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x17, wordBytes, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x18, new byte[] { System.Convert.ToByte(values[0]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x19, new byte[] { System.Convert.ToByte(values[6]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x1a, new byte[] { System.Convert.ToByte(values[7]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x1b, new byte[] { System.Convert.ToByte(values[4]) }, node);
        WriteMemoryBank(ComBoxMemoryBank, 0x1c, multBytes, node);

        // lock the key
        LockMemoryBank(ComBoxMemoryBank, node);
    }

    protected override void ParseMessage(CommunicationMessage message)
    {
        // Replies with other addresses are ignored, and each case touches only its own slot.
        switch (message.Addr)
        {
            case 0x13:
                _values[1] = message.Data[0];
                break;
            case 0x14:
                _values[10] = message.Data[0];
                break;
            case 0x15:
                _values[9] = message.Data[0];
                break;
            case 0x16:
                _values[8] = message.Data[0];
                break;
            case 0x17:
                // Rebuilds the value from bytes 0, 1 and 3, the same layout OnValuesWritten sends.
                _values[3] = message.Data[0] << 16 |
                             message.Data[1] << 8 |
                             message.Data[3];
                break;
            case 0x18:
                _values[0] = message.Data[0];
                break;
            case 0x19:
                _values[6] = message.Data[0];
                break;
            case 0x1a:
                _values[7] = message.Data[0];
                break;
            case 0x1b:
                _values[4] = message.Data[0];
                break;
            case 0x1c:
                _values[5] = message.Data[0] << 8 |
                             message.Data[1];
                // The 0x1c reply completes the row: the current array, with any slots still -1, is
                // passed to AddValuesRow.
                AddValuesRow(_values);
                break;
        }
    }
}
