/*
 * Reads and writes a node's emergency level, potentiometer dimming flag and auto-test flag. Both
 * classes read all three values from the Action memory bank, and each reply byte becomes a row
 * through the base's Add...Row calls. MemoryBankStatusDevice writes by posting entries to the
 * Command bank. SimpleControlDevice overrides only the writes, storing bytes straight into the
 * Action bank between an unlock and a lock.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using Utility;
using NetworkLayout;

internal class MemoryBankStatusDevice : EmergencyScript
{
    #region Constructor
    internal MemoryBankStatusDevice(ICommunicationManager commManager) : base(commManager) { }
    #endregion
    /// <summary>
    /// Lists the Action bank alone, which is the bank every read below targets.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { (ushort)DeviceMemoryBank.Action };
    }

    #region Get and Set methods

    /// <summary>
    /// The reply goes to GetEmergencyLevelResponse through the callback rather than being returned
    /// here.
    /// </summary>
    protected override void OnReadLevel(NetworkNode node)
    {
       ReadMemoryBank((ushort)DeviceMemoryBank.Action, (byte)Address.Emergency,
           (byte)DataLength.Emergency, GetEmergencyLevelResponse, node);                      
    }

    protected override void OnWriteLevel(int emergencyLevel, NetworkNode node)
    {
        // The buffer is one byte longer than the read length so it can carry the PecOriPor slot
        // beside the level.
        var dataBytes = new byte[(byte)DataLength.Emergency + 1];
        // Convert.ToByte throws OverflowException for levels outside 0 to 255, so such a level is
        // never sent.
        dataBytes[(int)BufferType.Data] = Convert.ToByte(emergencyLevel);
        // Only the Data and PecOriPor slots are set; any other slot stays zero.
        dataBytes[(int)BufferType.PecOriPor] = (byte)BitMask.EmergencyStart;

        // The level goes to the Command bank at CommandAddress.Emergency, not into the Action bank
        // that OnReadLevel reads.
        WriteCommandEntry((ushort)DeviceMemoryBank.Command, 
            (byte)CommandAddress.Emergency, dataBytes, node, true);
    }

    protected override void OnReadDimming(NetworkNode node)
    {
        ReadMemoryBank((ushort)DeviceMemoryBank.Action, (byte)Address.EmergencyDimmingEnable,
            (byte)DataLength.Emergency, GetDimmingEnabledResponse, node);
    }

    protected override void OnWriteDimming(bool dimmingEnabled, NetworkNode node)
    {
        // Dimming is switched by one command-buffer entry code, with separate codes for enable and
        // disable; auto-test below uses the same scheme.
        var dataBytes = new byte[1] { dimmingEnabled ?
            (byte)CommandBufferEntry.EmergencyPotentiometerDimmingEnable :
            (byte)CommandBufferEntry.EmergencyPotentiometerDimmingDisable };
        WriteCommandEntry((ushort)DeviceMemoryBank.Command,
            (byte)CommandAddress.CommandBufferEntry, dataBytes, node, true);
    }

    protected override void OnReadEnabled(NetworkNode node)
    {
        ReadMemoryBank((ushort)DeviceMemoryBank.Action, (byte)Address.EmergencyAutoTestEnable,
            (byte)DataLength.Emergency, GetAutoTestingEnabledResponse, node);
    }

    protected override void OnWriteEnabled(bool featureEnabled, NetworkNode node)
    {
        var dataBytes = new byte[1] { featureEnabled ? 
            (byte)CommandBufferEntry.EmergencyAutoTestEnable : 
            (byte)CommandBufferEntry.EmergencyAutoTestDisable };
        WriteCommandEntry((ushort)DeviceMemoryBank.Command,
            (byte)CommandAddress.CommandBufferEntry, dataBytes, node, true);
    }
    #endregion

    #region Response
    private void GetEmergencyLevelResponse(CommunicationMessage message)
    {
        // Only the byte at BufferType.Data is used; the rest of the reply is ignored.
        var emergencyLevel = message.Data[(int)BufferType.Data];
        AddLevelRow(emergencyLevel);
    }

    private void GetAutoTestingEnabledResponse(CommunicationMessage message)
    {
        var enabled = message.Data[(int)BufferType.Data];
        // Any byte other than Enable.Enabled counts as disabled.
        AddEnabledRow(enabled == (byte)Enable.Enabled);
    }

    private void GetDimmingEnabledResponse(CommunicationMessage message)
    {
        var enabled = message.Data[(int)BufferType.Data];
        AddDimmingRow(enabled == (byte)Enable.Enabled);
    }
    #endregion
}

/// <summary>
/// Keeps the base's Action-bank reads and replaces each write with a direct one-byte store.
/// </summary>
internal class SimpleControlDevice : MemoryBankStatusDevice
{
    #region Constructor
    internal SimpleControlDevice(ICommunicationManager commManager) : base(commManager) { }
    #endregion
    #region Get and Set methods
    protected override void OnWriteLevel(int emergencyLevel, NetworkNode node)
    {
        // Unlock, write and lock are issued in this order for each of the three writes.
        UnlockMemoryBank((ushort)DeviceMemoryBank.Action, node);
        // The cast keeps only the low byte in the default unchecked context, so 300 is written as
        // 44, where the base would throw.
        WriteMemoryBank((ushort)DeviceMemoryBank.Action, 
            (byte)Address.Emergency, new[] { (byte)emergencyLevel }, node);
        LockMemoryBank((ushort)DeviceMemoryBank.Action, node);
    }
    protected override void OnWriteDimming(bool dimmingEnabled, NetworkNode node)
    {
        UnlockMemoryBank((ushort)DeviceMemoryBank.Action, node);
        WriteMemoryBank((ushort)DeviceMemoryBank.Action,
            (byte)Address.EmergencyDimmingEnable, new[] { Utility.Conversion.ToByte(dimmingEnabled) }, node);
        LockMemoryBank((ushort)DeviceMemoryBank.Action, node);
    }

    protected override void OnWriteEnabled(bool featureEnabled, NetworkNode node)
    {
        UnlockMemoryBank((ushort)DeviceMemoryBank.Action, node);
        WriteMemoryBank((ushort)DeviceMemoryBank.Action,
            (byte)Address.EmergencyAutoTestEnable, new[] { Utility.Conversion.ToByte(featureEnabled) }, node);
        LockMemoryBank((ushort)DeviceMemoryBank.Action, node);
    }
    #endregion

}
