/*
 * Reads and writes a network node's fan-curve settings through memory-bank requests made by the
 * ActiveCoolingFeatureScript base class, and turns the replies into rows for start point, max
 * point, minimum level, beta and resistance. Each Apply method queues one or two bank reads and
 * names the callback that decodes the reply. The start-point and max-point callbacks share
 * _fanTemp and _fanLevel, so a temperature reply must arrive before its matching level reply. The
 * Set methods convert their arguments first, then unlock the bank, write to it and lock it again.
 */
using System;
using System.Collections.Generic;
using NetworkLayout;
using CommLayerInterface;
using CommLayer;


internal class FanController : ActiveCoolingFeatureScript
{
    // The start and max points arrive as a temperature reply and then a level reply.
    private int _fanTemp;
    /// <summary>
    /// Holds the temperature from the latest temperature reply until a level reply pairs it into a
    /// row. Both the start-point and max-point handlers read and write it.
    /// </summary>
    private int _fanLevel;

    internal FanController(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        // These are the two banks this class touches: beta and resistance come from one, and the
        // fan points and minimum level from the other.
        return new List<ushort> { (ushort)NumericTables.GetInt(8), (ushort)NumericTables.GetInt(9) };
    }

    protected override void ApplyBeta(NetworkNode node)
    {
        ReadMemoryBank((ushort)NumericTables.GetInt(9), (byte)NumericTables.GetInt(10), (byte)NumericTables.GetInt(3), ParseBeta, node);
    }

    protected override void ApplyResistance(NetworkNode node)
    {
        ReadMemoryBank((ushort)NumericTables.GetInt(9), (byte)NumericTables.GetInt(11), (byte)NumericTables.GetInt(3), ParseResistance, node);
    }

    protected override void ApplyStartPoint(NetworkNode node)
    {
        // The temperature read is queued before the level read, so HandleMessage has stored
        // _fanTemp by the time the level reply completes the row.
        ReadMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(12), (byte)NumericTables.GetInt(3), HandleMessage, node);
        ReadMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(5), (byte)NumericTables.GetInt(2), HandleMessage, node);
    }

    protected override void ApplyMaxPoint(NetworkNode node)
    {
        // Uses the same temperature-then-level order as ApplyStartPoint, with HandleStatusMessage
        // pairing the two replies.
        ReadMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(13), (byte)NumericTables.GetInt(3), HandleStatusMessage, node);
        ReadMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(1), (byte)NumericTables.GetInt(2), HandleStatusMessage, node);
    }

    protected override void ApplyMinLevel(NetworkNode node)
    {
        ReadMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(14), (byte)NumericTables.GetInt(2), HandleMinLevelMessage, node);
    }

    protected override void SetStartPoint(int fanTemp, int fanLevel, NetworkNode node)
    {
        // Convert.ToUInt16 throws OverflowException for a negative temperature or one above 65535,
        // and Convert.ToByte does the same for a level outside 0 to 255. Both run before the
        // unlock, so a bad value throws before the bank is unlocked.
        byte[] lTempBytes = BitConverter.GetBytes(Convert.ToUInt16(fanTemp));
        byte lFanLevel = Convert.ToByte(fanLevel);
        // BitConverter returns bytes in machine order, so on a little-endian machine reversing
        // them puts the high byte first. For example, 300 (0x012C) changes from 2C 01 to 01 2C.
        Array.Reverse(lTempBytes);
        UnlockMemoryBank((ushort)NumericTables.GetInt(8), node);
        WriteMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(12), lTempBytes, node);
        // The level goes out as a zeroed buffer with a single byte set.
        byte[] lLevelBytes = new byte[NumericTables.GetInt(2)];
        lLevelBytes[NumericTables.GetInt(0)] = lFanLevel;
        WriteMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(5), lLevelBytes, node);
        // Locking only after both writes keeps the bank unlocked just for this pair of writes.
        LockMemoryBank((ushort)NumericTables.GetInt(8), node);
    }

    protected override void SetMaxPoint(int fanTemp, int fanLevel, NetworkNode node)
    {
        byte[] lTempBytes = BitConverter.GetBytes(Convert.ToUInt16(fanTemp));
        byte lFanLevel = Convert.ToByte(fanLevel);
        Array.Reverse(lTempBytes);
        UnlockMemoryBank((ushort)NumericTables.GetInt(8), node);
        WriteMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(13), lTempBytes, node);
        byte[] lLevelBytes = new byte[NumericTables.GetInt(2)];
        lLevelBytes[NumericTables.GetInt(0)] = lFanLevel;
        WriteMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(1), lLevelBytes, node);
        LockMemoryBank((ushort)NumericTables.GetInt(8), node);
    }

    protected override void SetMinLevel(int fanLevel, NetworkNode node)
    {
        byte lFanLevel = Convert.ToByte(fanLevel);
        UnlockMemoryBank((ushort)NumericTables.GetInt(8), node);
        byte[] lLevelBytes = new byte[NumericTables.GetInt(2)];
        lLevelBytes[NumericTables.GetInt(0)] = lFanLevel;
        WriteMemoryBank((ushort)NumericTables.GetInt(8), (byte)NumericTables.GetInt(14), lLevelBytes, node);
        LockMemoryBank((ushort)NumericTables.GetInt(8), node);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        // Replies are told apart by address. A temperature reply stores its value and waits, a
        // level reply completes the row, and any other address is ignored.
        if (message.Addr == NumericTables.GetInt(12))
        {
            // The first data byte is shifted up and the second is added, which rebuilds the value
            // that SetStartPoint wrote high byte first.
            _fanTemp = (message.Data[NumericTables.GetInt(0)] << NumericTables.GetInt(13)) + message.Data[NumericTables.GetInt(2)];
            return;
        }
        if (message.Addr != NumericTables.GetInt(5))
        {
            return;
        }
        _fanLevel = message.Data[NumericTables.GetInt(0)];
        // The row pairs this level with whatever _fanTemp was stored last, and either handler may
        // have set that value.
        AddStartPointRow(_fanTemp, _fanLevel);
    }

    protected override void HandleStatusMessage(CommunicationMessage message)
    {
        if (message.Addr == NumericTables.GetInt(13))
        {
            _fanTemp = (message.Data[NumericTables.GetInt(0)] << NumericTables.GetInt(13)) + message.Data[NumericTables.GetInt(2)];
            return;
        }
        if (message.Addr != NumericTables.GetInt(1))
        {
            return;
        }
        _fanLevel = message.Data[NumericTables.GetInt(0)];
        AddMaxPointRow(_fanTemp, _fanLevel);
    }

    protected override void HandleMinLevelMessage(CommunicationMessage message)
    {
        // Only the first data byte is read, matching the single byte that SetMinLevel sets in its
        // buffer.
        AddMinLevelRow((int)message.Data[NumericTables.GetInt(0)]);
    }

    private void ParseBeta(CommunicationMessage message)
    {
        // Uses the same two-byte decoding as the fan-point temperatures.
        int fanTemp = (message.Data[NumericTables.GetInt(0)] << NumericTables.GetInt(13)) + message.Data[NumericTables.GetInt(2)];
        AddBetaRow(fanTemp);
    }

    private void ParseResistance(CommunicationMessage message)
    {
        int fanTemp = (message.Data[NumericTables.GetInt(0)] << NumericTables.GetInt(13)) + message.Data[NumericTables.GetInt(2)];
        AddResistanceRow(fanTemp);
    }
}
