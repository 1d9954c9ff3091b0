/*
 * Reads and writes a node's step-dimming settings, which live in one tuning-data memory bank. The
 * byte at CfgTuningDataAddress holds the enabled flag, and the next StepDimmingTuningDataSize-1
 * bytes hold the mode and dim levels. Reads pass a callback that adds the decoded values as rows
 * to FeatureData. Writes unlock the bank, write, then lock it again.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using DeviceLayerInterface;
using CommLayer;
using Utility;
using NetworkLayout;
using CommLayerInterface;

internal class StepDimmingFeature : StepDimmingFeatureScript
{
    public StepDimmingFeature(ICommunicationManager commManager) : base(commManager) { }

    /// <summary>
    /// Reports TuningDataBank as the only bank this feature uses.
    /// </summary>
    public override List<UInt16> UsedMemoryBanks()
    {
        var usedMemoryBanks = new List<UInt16> { MemoryBanksAndOffsets.TuningDataBank };

        return usedMemoryBanks;
    }


    protected override void ReadEnabledState(NetworkNode node)
    {
        ReadMemoryBank(MemoryBanksAndOffsets.TuningDataBank, MemoryBanksAndOffsets.CfgTuningDataAddress, 1, new Action<CommunicationMessage>(OnReadStepDimmingEnabled), node);
    }

    protected override void SetEnabled(bool enabled, NetworkNode node)
    {
        // Stores true as 1 and false as 0 in the one-byte flag.
        byte value = (enabled == true ? (byte)1 : (byte)0);

        // The bank is unlocked before the write and locked again after it, in the same order as in
        // SendDimmingValues.
        UnlockMemoryBank(MemoryBanksAndOffsets.TuningDataBank, node);
        WriteMemoryBank(MemoryBanksAndOffsets.TuningDataBank, MemoryBanksAndOffsets.CfgTuningDataAddress, new byte[1] { value }, node);
        LockMemoryBank(MemoryBanksAndOffsets.TuningDataBank, node);
    }

    protected override void ReadDimmingValues(NetworkNode node)
    {
        // Starts one byte past the enabled flag and reads the rest of the step-dimming block.
        ReadMemoryBank(MemoryBanksAndOffsets.TuningDataBank, (MemoryBanksAndOffsets.CfgTuningDataAddress+1), MemoryBanksAndOffsets.StepDimmingTuningDataSize-1, new Action<CommunicationMessage>(OnReadStepDimmingData), node);
    }

    protected override void SendDimmingValues(Dictionary<string, byte> values, NetworkNode node)
    {
        // Bytes not set below stay zero. A missing key in values throws KeyNotFoundException
        // before the bank is unlocked.
        byte[] data = new byte[MemoryBanksAndOffsets.StepDimmingTuningDataSize - 1];

        data[MemoryBanksAndOffsets.StepDimModeIndex] = values[FeatureSet.StepDimming.Mode];
        data[MemoryBanksAndOffsets.StepDimBiLevelActiveDimLevelIndex] = values[FeatureSet.StepDimming.BiLevelActiveDimLevel];
        data[MemoryBanksAndOffsets.StepDimTriLevelLine1ActiveDimLevelIndex] = values[FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel];
        data[MemoryBanksAndOffsets.StepDimTriLevelLine2ActiveDimLevelIndex] = values[FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel];

        UnlockMemoryBank(MemoryBanksAndOffsets.TuningDataBank, node);
        WriteMemoryBank(MemoryBanksAndOffsets.TuningDataBank, (MemoryBanksAndOffsets.CfgTuningDataAddress+1), data, node);
        LockMemoryBank(MemoryBanksAndOffsets.TuningDataBank, node);
    }

    void OnReadStepDimmingEnabled(CommunicationMessage message)
    {
        // Any nonzero byte counts as enabled.
        FeatureData[FeatureSet.StepDimming.Enabled].Rows.Add(message.Data[0] != 0);
    }

    void OnReadStepDimmingData(CommunicationMessage message)
    {
        // Offsets here count from CfgTuningDataAddress+1, so Byte0 is the first byte after the
        // enabled flag.
        FeatureData[FeatureSet.StepDimming.Mode].Rows.Add(message.Data[MemoryBanksAndOffsets.Byte0]);
        FeatureData[FeatureSet.StepDimming.BiLevelActiveDimLevel].Rows.Add(message.Data[MemoryBanksAndOffsets.Byte1]);
        FeatureData[FeatureSet.StepDimming.TriLevelLine1ActiveDimLevel].Rows.Add(message.Data[MemoryBanksAndOffsets.Byte2]);
        FeatureData[FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel].Rows.Add(message.Data[MemoryBanksAndOffsets.Byte6]);
    }


}
