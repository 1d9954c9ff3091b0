/*
 * A variant of the primary layer that drives a second memory bank with its own lookup addresses.
 * Its level block has no reserved bytes: dim level and start dim sit at bytes 0 and 1, and stop
 * dim and shutdown at looked-up offsets. The base fields and handlers are private, so this class
 * declares its own under the same names. It overrides all four apply methods and UsedMemoryBanks
 * so that each uses them. Reads and writes follow the primary flow: handlers append the values
 * read to FeatureData, and each write is placed between an unlock and a lock.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;

using Utility;
using CommLayerInterface;

internal class SecondaryTemperatureProtectionLayer : PrimaryTemperatureProtectionLayer
{
    #region Constructor
    public SecondaryTemperatureProtectionLayer(CommLayer.ICommunicationManager manager)
        : base(manager)
    {
    }
    #endregion Constructor

    #region Public methods
    public override List<ushort> UsedMemoryBanks()
    {
        // kMemoryBankFeature here binds to this class's own static field, not to the private field
        // of the base class.
        return new List<ushort>() { kMemoryBankFeature };
    }
    #endregion Public methods

    #region Private Vars
    /// <summary>
    /// These statics are independent of the base class's private fields of the same names and come
    /// from different lookup indices.
    /// </summary>
    private static readonly byte kMemoryAddressEnabled = (byte)ArrayLookup.GetIntValue(11);
    private const byte kMemorySizeEnabled = 0x01;
    private static readonly byte kMemoryAddressLevels = (byte)ArrayLookup.GetIntValue(5);
    private static readonly byte kMemorySizeLevels = (byte)ArrayLookup.GetIntValue(5);
    private static readonly ushort kMemoryBankFeature = (ushort)ArrayLookup.GetIntValue(10);
    /// <summary>
    /// Only stop dim and shutdown use looked-up offsets; dim level and start dim use the literal
    /// offsets 0 and 1.
    /// </summary>
    private static readonly Int32 kIndexMessageData_StopDim = ArrayLookup.GetIntValue(2);
    private static readonly Int32 kIndexMessageData_ShutDown = ArrayLookup.GetIntValue(8);
    #endregion Private Vars
    
    #region Private Methods
    protected override void ApplyEnabledReset(NetworkLayout.NetworkNode node)
    {
        // Uses this class's handler, because the base handler is private and reads no fields of
        // this class.
        ReadMemoryBank(kMemoryBankFeature, kMemoryAddressEnabled, kMemorySizeEnabled, _structAction_HandleMessageBankEnabled, node);
    }

    protected override void ApplyEnabled(bool enabled, NetworkLayout.NetworkNode node)
    {
        byte byteEnabled = (byte)(enabled == true ? 1 : 0);
        UnlockMemoryBank(kMemoryBankFeature, node);
        WriteMemoryBank(kMemoryBankFeature, kMemoryAddressEnabled, new byte[kMemorySizeEnabled] { byteEnabled }, node);
        LockMemoryBank(kMemoryBankFeature, node);
    }

    protected override void ApplyValuesReset(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(kMemoryBankFeature, kMemoryAddressLevels, kMemorySizeLevels, _structAction_HandleMessageBankLevels, node);
    }

    protected override void ApplyValuesUpdate(Dictionary<string, byte> values, NetworkLayout.NetworkNode node)
    {
        // Zero-filled on creation; the four assignments below set the level values, and any other
        // byte stays 0.
        byte[] data = new byte[kMemorySizeLevels];
        data[0] = values[FeatureSet.DriverTemperatureProtection.DimLevel];
        data[1] = values[FeatureSet.DriverTemperatureProtection.StartDim];
        data[kIndexMessageData_StopDim] = values[FeatureSet.DriverTemperatureProtection.StopDim];
        data[kIndexMessageData_ShutDown] = values[FeatureSet.DriverTemperatureProtection.ShutDown];

        UnlockMemoryBank(kMemoryBankFeature, node);
        WriteMemoryBank(kMemoryBankFeature, kMemoryAddressLevels, data, node);
        LockMemoryBank(kMemoryBankFeature, node);
    }

    private void _structAction_HandleMessageBankEnabled(CommunicationMessage message)
    {
        // As in the base class, only a byte of exactly 1 becomes true.
        FeatureData[FeatureSet.DriverTemperatureProtection.Enabled].Rows.Add(new object[1] { message.Data[0] == 1});
    }

    private void _structAction_HandleMessageBankLevels(CommunicationMessage message)
    {
        // Uses offsets 0, 1, StopDim and ShutDown, the same ones ApplyValuesUpdate writes, so the
        // values round-trip.
        FeatureData[FeatureSet.DriverTemperatureProtection.DimLevel].Rows.Add(new object[1] {message.Data[0]});
        FeatureData[FeatureSet.DriverTemperatureProtection.StartDim].Rows.Add(new object[1] { message.Data[1] });
        FeatureData[FeatureSet.DriverTemperatureProtection.StopDim].Rows.Add(new object[1] { message.Data[kIndexMessageData_StopDim] });
        FeatureData[FeatureSet.DriverTemperatureProtection.ShutDown].Rows.Add(new object[1] { message.Data[kIndexMessageData_ShutDown] });
    }
    #endregion Private Methods
    
}
