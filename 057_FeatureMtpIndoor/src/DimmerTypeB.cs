/*
 * Controls a dimmer through one memory bank of a network node, following the same read, callback
 * and write steps as DimmerTypeA. The difference is byte order. Multi-byte values are reversed on
 * little-endian hosts before writing. Reply bytes are combined with the index roles swapped. Range
 * reads reach ProcessMessage, which fills inherited fields and adds a row on the last address.
 * Dim-level reads reach ProcessStatusMessage.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;

internal class DimmerTypeB : MtpIndoorScript
{
    internal DimmerTypeB(ICommunicationManager commManager) : base(commManager)
    {
    }

    /// <summary>
    /// This is the only bank the class touches. Every read, write, unlock and lock below uses it,
    /// and UsedMemoryBanks reports it.
    /// </summary>
    private static ushort BankMemory
    {
        get { return (ushort)DeviceValueSource.fu(26); }
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { BankMemory };
    }

    /// <summary>
    /// Requests the three range values, and each reply is handled by ProcessMessage. Only the third
    /// address makes ProcessMessage add a row.
    /// </summary>
    protected override void ReadTempValues(NetworkNode node)
    {
        ReadMemoryBank(BankMemory, (byte)DeviceValueSource.fu(7), (byte)DeviceValueSource.fu(3), ProcessMessage, node);
        ReadMemoryBank(BankMemory, (byte)DeviceValueSource.fu(27), (byte)DeviceValueSource.fu(3), ProcessMessage, node);
        ReadMemoryBank(BankMemory, (byte)DeviceValueSource.fu(19), (byte)DeviceValueSource.fu(3), ProcessMessage, node);
    }

    protected override void ReadDimLevel(NetworkNode node)
    {
        ReadMemoryBank(BankMemory, (byte)DeviceValueSource.fu(6), (byte)DeviceValueSource.fu(0), ProcessStatusMessage, node);
    }

    /// <summary>
    /// Convert.ToUInt16 throws OverflowException below 0 or above 65535. Because the conversions
    /// run first, such input fails before the bank is unlocked.
    /// </summary>
    protected override void WriteDimRangeSwitch(int dimStart, int dimStop, int switchOff, NetworkNode node)
    {
        byte[] dimStartArray = BitConverter.GetBytes(Convert.ToUInt16(dimStart));
        byte[] dimStopArray = BitConverter.GetBytes(Convert.ToUInt16(dimStop));
        byte[] switchOffArray = BitConverter.GetBytes(Convert.ToUInt16(switchOff));
        bool isLittleEndian = BitConverter.IsLittleEndian;

        // Reversing only on little-endian hosts means the device always gets the high byte first.
        // For example, 300 (0x012C) is sent as 01 2C.
        if (isLittleEndian)
        {
            Array.Reverse(dimStartArray);
            Array.Reverse(dimStopArray);
            Array.Reverse(switchOffArray);
        }

        // The writes sit between an unlock and a lock of the same bank.
        UnlockMemoryBank(BankMemory, node);
        WriteMemoryBank(BankMemory, (byte)DeviceValueSource.fu(7), dimStartArray, node);
        WriteMemoryBank(BankMemory, (byte)DeviceValueSource.fu(27), dimStopArray, node);
        WriteMemoryBank(BankMemory, (byte)DeviceValueSource.fu(19), switchOffArray, node);
        LockMemoryBank(BankMemory, node);
    }

    /// <summary>
    /// Does the same as WriteDimRangeSwitch, but writes only the start and stop addresses.
    /// </summary>
    protected override void WriteDimRange(int dimStart, int dimStop, NetworkNode node)
    {
        byte[] dimStartArray = BitConverter.GetBytes(Convert.ToUInt16(dimStart));
        byte[] dimStopArray = BitConverter.GetBytes(Convert.ToUInt16(dimStop));
        bool isLittleEndian = BitConverter.IsLittleEndian;

        if (isLittleEndian)
        {
            Array.Reverse(dimStartArray);
            Array.Reverse(dimStopArray);
        }

        UnlockMemoryBank(BankMemory, node);
        WriteMemoryBank(BankMemory, (byte)DeviceValueSource.fu(7), dimStartArray, node);
        WriteMemoryBank(BankMemory, (byte)DeviceValueSource.fu(27), dimStopArray, node);
        LockMemoryBank(BankMemory, node);
    }

    /// <summary>
    /// Convert.ToByte throws OverflowException outside 0 to 255, and this happens before the bank
    /// is unlocked. The level goes into one slot of an otherwise zero-filled buffer.
    /// </summary>
    protected override void WriteDimLevel(int dimLevel, NetworkNode node)
    {
        byte resultDimLevel = Convert.ToByte(dimLevel);
        UnlockMemoryBank(BankMemory, node);
        byte[] data = new byte[DeviceValueSource.fu(0)];
        data[DeviceValueSource.fu(2)] = resultDimLevel;
        WriteMemoryBank(BankMemory, (byte)DeviceValueSource.fu(6), data, node);
        LockMemoryBank(BankMemory, node);
    }

    /// <summary>
    /// Here the byte at index fu(2) is shifted left by fu(27) bits and the byte at index fu(0) is
    /// added, the reverse of DimmerTypeA. Replies for any other address are ignored.
    /// </summary>
    protected override void ProcessMessage(CommunicationMessage message)
    {
        byte addr = message.Addr;

        if (addr == DeviceValueSource.fu(7))
        {
            _dimStart = (message.Data[DeviceValueSource.fu(2)] << DeviceValueSource.fu(27)) + message.Data[DeviceValueSource.fu(0)];
        }
        else if (addr == DeviceValueSource.fu(27))
        {
            _dimStop = (message.Data[DeviceValueSource.fu(2)] << DeviceValueSource.fu(27)) + message.Data[DeviceValueSource.fu(0)];
        }
        else if (addr == DeviceValueSource.fu(19))
        {
            // Only this address adds a row. The row pairs this value with whatever start and stop
            // values were last stored, which come from an earlier read if their replies were not
            // handled first.
            _switchOff = (message.Data[DeviceValueSource.fu(2)] << DeviceValueSource.fu(27)) + message.Data[DeviceValueSource.fu(0)];
            AddTempValueRow(_dimStart, _dimStop, _switchOff);
        }
    }

    protected override void ProcessStatusMessage(CommunicationMessage message)
    {
        // The dim level is taken from the byte at index fu(2), the same index DimmerTypeA uses.
        AddDimLevelRow(message.Data[DeviceValueSource.fu(2)]);
    }
}
