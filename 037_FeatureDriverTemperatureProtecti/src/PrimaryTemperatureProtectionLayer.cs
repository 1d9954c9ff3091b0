/*
 * Maps a driver temperature protection feature onto one device memory bank. The bank holds a
 * one-byte enabled flag and a block of level bytes: dim level, start dim, stop dim and shutdown,
 * with zeroed reserved bytes between them. Reset methods call the base ReadMemoryBank with a
 * handler that appends each value read as a row to its FeatureData table. Update methods build a
 * byte payload and place each WriteMemoryBank between UnlockMemoryBank and LockMemoryBank. Reads
 * and writes share the addresses, sizes and offsets held in the static fields.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;

using Utility;
using CommLayerInterface;

internal class PrimaryTemperatureProtectionLayer : DriverTemperatureProtectionScript
{
    #region Constructor
    internal PrimaryTemperatureProtectionLayer(CommLayer.ICommunicationManager manager)
        : base(manager)
    {
    }
    #endregion Constructor

    #region Public methods
    public override List<ushort> UsedMemoryBanks()
    {
        // One bank is reported because the enabled flag and the level block both live in
        // kMemoryBankFeature.
        return new List<ushort>() { kMemoryBankFeature };
    }
    #endregion Public methods

    #region Private Vars
    /// <summary>
    /// These static readonly values are fetched once, when the type initializes; the byte casts
    /// keep only the low eight bits of each lookup.
    /// </summary>
    private static readonly byte kMemoryAddressEnabled = (byte)ArrayLookup.GetIntValue(7);
    private const byte kMemorySizeEnabled = 0x01;
    private static readonly byte kMemoryAddressLevels = (byte)ArrayLookup.GetIntValue(4);
    private static readonly byte kMemorySizeLevels = (byte)ArrayLookup.GetIntValue(3);
    private static readonly ushort kMemoryBankFeature = (ushort)ArrayLookup.GetIntValue(6);
    /// <summary>
    /// Offsets into the level block: each must be below kMemorySizeLevels, or indexing the payload
    /// or the reply throws IndexOutOfRangeException.
    /// </summary>
    private const Int32 kIndexMessageData_DimLevel = 0;
    private const Int32 kIndexMessageData_Reserved1 = 1;
    private static readonly Int32 kIndexMessageData_StartDim = ArrayLookup.GetIntValue(2);
    private static readonly Int32 kIndexMessageData_Reserved2 = ArrayLookup.GetIntValue(8);
    private static readonly Int32 kIndexMessageData_StopDim = ArrayLookup.GetIntValue(5);
    private static readonly Int32 kIndexMessageData_Reserved3 = ArrayLookup.GetIntValue(4);
    private static readonly Int32 kIndexMessageData_ShutDown = ArrayLookup.GetIntValue(9);
    #endregion Private Vars

    #region Private Methods
    protected override void ApplyEnabledReset(NetworkLayout.NetworkNode node)
    {
        // The read result comes back through the handler, which appends one row to the Enabled
        // table.
        ReadMemoryBank(kMemoryBankFeature, kMemoryAddressEnabled, kMemorySizeEnabled, _structAction_HandleMessageBankEnabled, node);
    }

    protected override void ApplyEnabled(bool enabled, NetworkLayout.NetworkNode node)
    {
        // Maps true to 1 and false to 0, the same encoding the enabled handler decodes.
        byte byteEnabled = (byte)(enabled == true ? 1 : 0);
        // The write is placed between an unlock and a lock of the same bank, so the bank is left
        // locked after the update.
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
        // A new byte array starts zero-filled, so any byte not assigned below is written as 0.
        byte[] data = new byte[kMemorySizeLevels];
        // The Dictionary indexer throws KeyNotFoundException if any of the four feature keys is
        // missing from values.
        data[kIndexMessageData_DimLevel] = values[FeatureSet.DriverTemperatureProtection.DimLevel];
        data[kIndexMessageData_Reserved1] = 0;
        data[kIndexMessageData_StartDim] = values[FeatureSet.DriverTemperatureProtection.StartDim];
        data[kIndexMessageData_Reserved2] = 0;
        data[kIndexMessageData_StopDim] = values[FeatureSet.DriverTemperatureProtection.StopDim];
        data[kIndexMessageData_Reserved3] = 0;
        data[kIndexMessageData_ShutDown] = values[FeatureSet.DriverTemperatureProtection.ShutDown];

        UnlockMemoryBank(kMemoryBankFeature, node);
        WriteMemoryBank(kMemoryBankFeature, kMemoryAddressLevels, data, node);
        LockMemoryBank(kMemoryBankFeature, node);
    }

    private void _structAction_HandleMessageBankEnabled(CommunicationMessage message)
    {
        // Only a byte of exactly 1 reads as enabled; for example, 0 or 2 both give false.
        FeatureData[FeatureSet.DriverTemperatureProtection.Enabled].Rows.Add(new object[1] { message.Data[0] == 1 });
    }

    private void _structAction_HandleMessageBankLevels(CommunicationMessage message)
    {
        // Reads the same offsets ApplyValuesUpdate writes, so written values read back into the
        // same tables; message.Data must reach the largest offset.
        FeatureData[FeatureSet.DriverTemperatureProtection.DimLevel].Rows.Add(new object[1] { message.Data[kIndexMessageData_DimLevel] });
        FeatureData[FeatureSet.DriverTemperatureProtection.StartDim].Rows.Add(new object[1] { message.Data[kIndexMessageData_StartDim] });
        FeatureData[FeatureSet.DriverTemperatureProtection.StopDim].Rows.Add(new object[1] { message.Data[kIndexMessageData_StopDim] });
        FeatureData[FeatureSet.DriverTemperatureProtection.ShutDown].Rows.Add(new object[1] { message.Data[kIndexMessageData_ShutDown] });
    }
    #endregion Private Methods

}
