/*
 * Uses one 16-bit field at address 6 for both the enabled state and the value. The state is
 * inferred as enabled whenever the field differs from ConstantDecoder.du(2). Enabling writes zeros
 * there, and disabling writes two bytes from du(14). Reads decode in host byte order.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

internal class ValueFeature : LanralinValueScriptBase
{
    private const byte VALUE_ADDR = 6;
    private const ushort FEATURE_MB = 52999;
    public ValueFeature(ICommunicationManager commManager) : base(commManager)
    {
    }
    public override List<ushort> UsedMemoryBanks() =>
        new List<ushort> { FEATURE_MB };

    protected override void WriteEnabledCleared(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, VALUE_ADDR, 2, HandleEnabledResponse, node);
    }

    protected override void WriteValueCleared(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, VALUE_ADDR, 2, HandleValueResponse, node);
    }

    protected override void WriteImplementation(bool enabled, NetworkLayout.NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        // Enabling stores 0; disabling stores two bytes from du(14) cast to byte. Either way, any
        // stored value is overwritten.
        var buffer = enabled ? new byte[2] : new[] { (byte)ConstantDecoder.du(14), (byte)ConstantDecoder.du(14) };

        WriteMemoryBank(FEATURE_MB, VALUE_ADDR, buffer, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void WriteValueAmount(int value, NetworkLayout.NetworkNode node)
    {
        // The cast wraps instead of throwing: 70000 becomes 4464.
        var newValue = Utility.Conversion.ToLittleEndianByteArray((ushort)value);

        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, VALUE_ADDR, newValue, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void HandleEnabledResponse(CommLayerInterface.CommunicationMessage message)
    {            
        // Decoded with no byte reversal, so in host order.
        AddEnabledRow(BitConverter.ToUInt16(message.Data, 0) != ConstantDecoder.du(2));
    }

    protected override void HandleValueResponse(CommLayerInterface.CommunicationMessage message)
    {            
        // Same field and decoding as HandleEnabledResponse, reported as a raw number instead of a
        // flag.
        var monitorValue = BitConverter.ToUInt16(message.Data, 0);
        AddValueRow(monitorValue);
    }
}
