/*
 * Controls an enable byte and a 16-bit value in one memory bank. Enable is written as 0x02 or
 * 0x00. Reading the enabled state issues two reads to the same handler. The flag response caches
 * _enabledValue, and the value response emits the row. The value alone also counts as enabled when
 * it equals a decoded constant.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;

internal class LanralinEnableFeature : LanralinValueScriptBase
{
    private const ushort FEATURE_MB = 52999;
    private const byte ENABLED_ADDR = 5;
    private const byte VALUE_ADDR = 6;

    private const byte LANRALIN_ENABLED = 0x02;
    private const byte LANRALIN_DISABLED = 0x00;

    /// <summary>
    /// Holds the flag from the last ENABLED_ADDR response and starts false. The row at VALUE_ADDR
    /// uses whatever was stored last.
    /// </summary>
    private bool _enabledValue;

    public LanralinEnableFeature(ICommunicationManager commManager) 
        : base(commManager){}
    public override List<ushort> UsedMemoryBanks() =>
        new List<ushort> { FEATURE_MB };

    protected override void WriteEnabledCleared(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, HandleEnabledResponse, node);
        // The row reflects this node's flag only if the ENABLED_ADDR response is handled before
        // this one.
        ReadMemoryBank(FEATURE_MB, VALUE_ADDR, 2, HandleEnabledResponse, node);
    }

    protected override void WriteValueCleared(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, VALUE_ADDR, 2, HandleValueResponse, node);
    }

    protected override void WriteImplementation(bool enabled, NetworkNode node)
    {
        // Any other byte read back, 0x01 included, counts as disabled.
        var value = (byte)(enabled ? LANRALIN_ENABLED : LANRALIN_DISABLED);

        UnlockMemoryBank(FEATURE_MB, node);

        var buffer = new byte[1];
        buffer[0] = value;
        
        WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, buffer, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void WriteValueAmount(int value, NetworkNode node)
    {
        // Written high byte first; values outside 0..65535 throw OverflowException.
        var newValue = BitConverter.GetBytes(Convert.ToUInt16(value));
        if (BitConverter.IsLittleEndian)
            Array.Reverse(newValue);

        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, VALUE_ADDR, newValue, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void HandleEnabledResponse(CommunicationMessage message)
    {
        // Responses are told apart by bank and address, because both reads share this handler.
        if (message.DC == FEATURE_MB && message.Addr == ENABLED_ADDR)
        {
            if (message.Data[0] == LANRALIN_ENABLED)
                _enabledValue = true;
            else
                _enabledValue = false;
            return;
        }

        if (message.DC == FEATURE_MB)
        {
            switch (message.Addr)
            {
                // Responses from any other address in the bank are ignored.
                case VALUE_ADDR:
                    // No byte reversal here, so the two bytes are read in host order, unlike
                    // HandleValueResponse.
                    var val = BitConverter.ToUInt16(message.Data, 0);
                    // A set flag wins. Otherwise the value must equal ConstantDecoder.du(2) to
                    // report enabled.
                    AddEnabledRow(_enabledValue ? true : val == ConstantDecoder.du(2));
                    break;
            }                
        }

    }

    protected override void HandleValueResponse(CommunicationMessage message)
    {
        var data = message.Data;
        // Reverses the high-byte-first data for little-endian hosts before decoding.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(data);

        var value = BitConverter.ToUInt16(data, 0);
        AddValueRow(value);
    }
}
