/*
 * Reads and writes an on/off flag and a 16-bit value in one memory bank of a network node. Each
 * write is wrapped in unlock, write and lock calls. Each read passes a handler that turns the
 * response bytes into a row via AddEnabledRow or AddValueRow. The value is stored high byte first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

internal class IndicatorFeature : LanralinValueScriptBase
{
    /// <summary>
    /// Byte offsets within bank FEATURE_MB: the value field is two bytes, the enabled flag one
    /// byte.
    /// </summary>
    private const byte VALUE_ADDR = 5;
    private const byte ENABLED_ADDR = 14;
    private const ushort FEATURE_MB = 52074;

    public IndicatorFeature(ICommunicationManager commManager) : base(commManager)
    {
    }
    public override List<ushort> UsedMemoryBanks() =>
        new List<ushort> { FEATURE_MB };

    protected override void WriteEnabledCleared(NetworkLayout.NetworkNode node)
    {
        // The one-byte response goes to HandleEnabledResponse.
        ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, HandleEnabledResponse, node);
    }

    protected override void WriteValueCleared(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, VALUE_ADDR, 2, HandleValueResponse, node);
    }

    protected override void WriteImplementation(bool enabled, NetworkLayout.NetworkNode node)
    {
        // Only 0x01 reads back as enabled.
        var value = (byte)(enabled ? 0x01 : 0x00);
        UnlockMemoryBank(FEATURE_MB, node);
        
        var value2 = new byte[1];
        value2[0] = value;
        WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, value2, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void WriteValueAmount(int value, NetworkLayout.NetworkNode node)
    {
        // Convert.ToUInt16 throws OverflowException outside 0..65535. For 300 on a little-endian
        // host, GetBytes gives {0x2C, 0x01}, which is reversed to {0x01, 0x2C}, so the high byte
        // is written first.
        var newValue = BitConverter.GetBytes(Convert.ToUInt16(value));
        if (BitConverter.IsLittleEndian)
            Array.Reverse(newValue);

        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, VALUE_ADDR, newValue, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void HandleEnabledResponse(CommunicationMessage message)
    {
        var enabled = message.Data[0];
        // Any byte other than 0x01, including 0x02, is reported as disabled.
        AddEnabledRow(enabled == 0x01);
    }

    protected override void HandleValueResponse(CommunicationMessage message)
    {           
        var data = message.Data;
        // Undoes the high-byte-first order so ToUInt16 decodes correctly: {0x01, 0x2C} becomes
        // 300.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(data);

        var value = BitConverter.ToUInt16(data, 0);
        AddValueRow(value);
    }
}
