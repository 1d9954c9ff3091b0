/*
 * Reads and writes a feature's enabled flag, a 16-bit value and its PWM period and pulse width on
 * a network node, using two memory banks. The Write*State methods issue bank reads and route each
 * reply to HandleMessage, ProcessValueResponse or ProcessPwmCtrlResponse. Those handlers decode
 * the bytes and append a row to the matching FeatureData table. The Send* methods encode values
 * into bytes and place each write between an unlock and a lock of the same bank. The enabled state
 * needs two replies in order, and _enabledValue carries the flag from the first reply to the
 * second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

class PwmController : LanralinScriptBase
{
    /// <summary>
    /// Flag byte kept from the first enabled read until the current word arrives.
    /// </summary>
    private bool _enabledValue;

    public PwmController(ICommunicationManager commManager) : base(commManager, null) { }

    /// <summary>
    /// Block 1 holds the PWM settings, and block 0 holds the enabled flag and the 16-bit value.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { Constants.SourceIdentConfigBlock1, Constants.SourceIdentConfigBlock0 };
    }

    protected override void WriteEnabledState(NetworkNode node)
    {
        // The flag block is read before the version block because HandleMessage stores
        // _enabledValue from the first reply and uses it when the second arrives.
        ReadMemoryBank(Constants.SourceIdentConfigBlock0, Constants.ReadIdentConfigBlock0BlockNbr, Constants.ReadIdentConfigBlock0Addr, HandleMessage, node);
        ReadMemoryBank(Constants.SourceIdentConfigBlock0, Constants.ReadVersionIdentificationBlockNbr, Constants.ReadVersionIdentificationAddr, HandleMessage, node);
    }

    protected override void WriteValueState(NetworkNode node)
    {
        // This reads the same block as the second enabled read, but the reply goes to
        // ProcessValueResponse, which decodes it as big-endian.
        ReadMemoryBank(Constants.SourceIdentConfigBlock0, Constants.ReadVersionIdentificationBlockNbr, Constants.ReadVersionIdentificationAddr, ProcessValueResponse, node);
    }

    protected override void WritePwmCtrlState(NetworkNode node)
    {
        ReadMemoryBank(Constants.SourceIdentConfigBlock1, Constants.ReadIdentConfigBlock1BlockNbr, Constants.ReadIdentConfigBlock1Addr, ProcessPwmCtrlResponse, node);
    }

    protected override void SendEnabled(bool enabled, NetworkNode node)
    {
        // The device reads 2 as enabled and 0 as disabled, matching the check in
        // HandleMessage.
        byte enabledByte = (byte)(enabled ? 2 : 0);
        byte[] writeBytes = new byte[1];
        writeBytes[0] = enabledByte;

        // The one-byte payload carries only the flag, and the write sits between an unlock and a
        // lock of the same bank.
        UnlockMemoryBank(Constants.SourceIdentConfigBlock0, node);
        WriteMemoryBank(Constants.SourceIdentConfigBlock0, Constants.ReadIdentConfigBlock0BlockNbr, writeBytes, node);
        LockMemoryBank(Constants.SourceIdentConfigBlock0, node);
    }

    protected override void SendValue(int value, NetworkNode node)
    {
        // Convert.ToUInt16 throws for values below 0 or above 65535, so nothing is written in that
        // case.
        byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
        if (BitConverter.IsLittleEndian)
        {
            // This reversal gives big-endian order, so 300 (0x012C) is sent as 01 2C.
            Array.Reverse(bytes);
        }
        byte[] writeBytes = new byte[2];
        writeBytes[0] = bytes[0];
        writeBytes[1] = bytes[1];

        UnlockMemoryBank(Constants.SourceIdentConfigBlock0, node);
        WriteMemoryBank(Constants.SourceIdentConfigBlock0, Constants.ReadVersionIdentificationBlockNbr, writeBytes, node);
        LockMemoryBank(Constants.SourceIdentConfigBlock0, node);
    }

    protected override void SendPwmState(bool featureEnabled, int pwmWidthValue, NetworkNode node)
    {
        byte[] blok0Bytes = BitConverter.GetBytes(Convert.ToUInt16(0x0000));
        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(blok0Bytes);
        }
        byte[] writeBlok1Bytes = BitConverter.GetBytes(Convert.ToUInt16(pwmWidthValue));
        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(writeBlok1Bytes);
        }
        // The layout is a zero word in bytes 0–1, the width's low byte in 2, and its high byte
        // plus flag bit 0x10 in 5, with 3 and 4 left at zero. For example, width 0x0123 with the
        // feature enabled gives 00 00 23 00 00 11.
        byte[] blok1Bytes = new byte[6];
        blok1Bytes[0] = blok0Bytes[0];
        blok1Bytes[1] = blok0Bytes[1];
        blok1Bytes[2] = writeBlok1Bytes[0];
        // OR sets bit 0x10 and AND with 0xEF clears it, and the other bits of the high byte are
        // kept.
        blok1Bytes[5] = featureEnabled ? (byte)(writeBlok1Bytes[1] | 0x10) : (byte)(writeBlok1Bytes[1] & 0xEF);

        UnlockMemoryBank(Constants.SourceIdentConfigBlock1, node);
        WriteMemoryBank(Constants.SourceIdentConfigBlock1, Constants.ReadIdentConfigBlock1BlockNbr, blok1Bytes, node);
        LockMemoryBank(Constants.SourceIdentConfigBlock1, node);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        // A reply is matched by its bank (DC) and by Addr, which here holds the block number used
        // in the read.
        if (message.DC == Constants.SourceIdentConfigBlock0 && message.Addr == Constants.ReadIdentConfigBlock0BlockNbr)
        {
            // No row is added yet; the row is added only when the version reply arrives.
            _enabledValue = message.Data[0] == 2;
            return;
        }

        if (message.DC == Constants.SourceIdentConfigBlock0 && message.Addr == Constants.ReadVersionIdentificationBlockNbr)
        {
            // This is read in host byte order with no reversal, unlike ProcessValueResponse.
            int x = BitConverter.ToUInt16(message.Data, 0);
            // A row reports enabled only when the flag byte was 2 and the version value differs
            // from LanralinEnableMsgDir.
            bool value = _enabledValue && x != Constants.LanralinEnableMsgDir;
            FeatureData[FeatureSet.Lanralin.Enabled].Rows.Add(value);
        }
    }

    protected override void ProcessValueResponse(CommunicationMessage message)
    {
        byte[] data = message.Data;
        // message.Data is reversed in place, so on little-endian hosts 01 2C is read as 300.
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(data);
        }
        int x = BitConverter.ToUInt16(data, 0);
        FeatureData[FeatureSet.Lanralin.Value].Rows.Add(x);
    }

    protected override void ProcessPwmCtrlResponse(CommunicationMessage message)
    {
        byte[] data = message.Data;
        byte[] periodBytes = new byte[2];
        // These take period and width from the same byte positions that SendPwmState fills.
        periodBytes[0] = data[0];
        periodBytes[1] = data[1];

        byte[] durationBytes = new byte[2];
        durationBytes[0] = data[2];
        durationBytes[1] = data[5];

        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(periodBytes);
            Array.Reverse(durationBytes);
        }
        BitArray b = new BitArray(durationBytes);

        // BitArray numbers bits from the lowest bit of byte 0, so index 12 is bit 0x10 of the
        // second byte, the enable flag SendPwmState puts beside the width's high byte.
        bool pwmEnabled = b[12];
        // Clearing the flag bit leaves the plain width, so 23 11 gives enabled = true and a width
        // of 0x0123 (291).
        durationBytes[1] = (byte)(durationBytes[1] & 0xEF);

        // ToInt16 is signed, so values above 0x7FFF are stored as negative numbers.
        FeatureData[FeatureSet.Lanralin.PwmPeriod].Rows.Add(BitConverter.ToInt16(periodBytes, 0));
        FeatureData[FeatureSet.Lanralin.PwmPulseWidth].Rows.Add(BitConverter.ToInt16(durationBytes, 0));
        FeatureData[FeatureSet.Lanralin.PwmEnabled].Rows.Add(pwmEnabled);
    }
}
