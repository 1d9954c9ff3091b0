/*
 * Writes the emergency level and flags of a device straight into the Action memory bank, with each
 * write placed between an unlock and a lock. Reads and reply handling come unchanged from
 * MemoryBankStatusDevice.
 */
using System;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using Utility;
using NetworkLayout;

internal class ExtendedControlDevice : MemoryBankStatusDevice
{
    internal ExtendedControlDevice(ICommunicationManager commManager) : base(commManager) {}

    #region Get and Set methods
    protected override void OnWriteLevel(int emergencyLevel, NetworkNode node)
    {
        // The buffer has the full read length, with only the BufferType.Data slot set and the rest
        // zero; Convert.ToByte throws for levels outside 0 to 255.
        var dataBytes = new byte[(int) DataLength.Emergency];
        dataBytes[(int) BufferType.Data] = Convert.ToByte(emergencyLevel);
        UnlockMemoryBank((ushort) DeviceMemoryBank.Action, node);
        WriteMemoryBank((ushort) DeviceMemoryBank.Action, (byte)Address.Emergency, dataBytes, node);
        LockMemoryBank((ushort) DeviceMemoryBank.Action, node);
    }

    protected override void OnWriteDimming(bool dimmingEnabled, NetworkNode node)
    {
        // Flags are written as a single byte, literal 1 or 0.
        var dataBytes = new[] { dimmingEnabled ? (byte)1 : (byte)0 };
        UnlockMemoryBank((ushort) DeviceMemoryBank.Action, node);
        WriteMemoryBank((ushort) DeviceMemoryBank.Action, (byte)Address.EmergencyDimmingEnable,
            dataBytes, node);
        LockMemoryBank((ushort) DeviceMemoryBank.Action, node);
    }

    protected override void OnWriteEnabled(bool featureEnabled, NetworkNode node)
    {
        var dataBytes = new[] { featureEnabled ? (byte)1 : (byte)0 };
        UnlockMemoryBank((ushort) DeviceMemoryBank.Action, node);
        WriteMemoryBank((ushort) DeviceMemoryBank.Action,  (byte)Address.EmergencyAutoTestEnable,
            dataBytes, node);
        LockMemoryBank((ushort) DeviceMemoryBank.Action, node);
    }
    #endregion

}
