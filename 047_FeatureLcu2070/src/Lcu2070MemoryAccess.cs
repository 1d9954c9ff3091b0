/*
 * Reads and writes the four group settings bytes of the 2070 controller through one memory bank. A
 * read hands the reply to ParseSettings, which adds one row per group to FeatureData in the fixed
 * order red, purple, green, yellow. A write unlocks the bank, writes the bytes, issues the store
 * command, then locks the bank again.
 */
using System;
using System.Collections.Generic;
using CommLayerInterface;
using CommLayer;
using NetworkLayout;
using Utility;
using FeatureLcu2070;

/// <summary>
/// Functionality for the 2070 Controller (LCU 2070) in an intersection.
/// </summary>
internal class Lcu2070MemoryAccess : Lcu2070ScriptBase
{
    // Constants
    private const ushort FEATURE_MB = 0x6445;
    private const byte PBU_SETTINGS_START = 0x0004;
    /// <summary>
    /// Evaluates to 0x643D, eight below the feature bank.
    /// </summary>
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x6445 - 0x0008;
    private const byte PBU_2070_SETTINGS_CMD = 0x75;
    private const int STORE_PBU_SETTINGS_PARAM = 0x01;

    public Lcu2070MemoryAccess(ICommunicationManager commManager) : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>(new ushort[] { FEATURE_MB });
    }

    protected override void ReadSettings(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, PBU_SETTINGS_START, PBU_SETTINGS_START, new Action<CommunicationMessage>(ParseSettings), node);
    }

    protected override void WriteSettings(byte[] data, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, PBU_SETTINGS_START, data, node);
        // The final argument is true because the parameter is 1.
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PBU_2070_SETTINGS_CMD, new byte[] { Convert.ToByte(STORE_PBU_SETTINGS_PARAM) }, node, STORE_PBU_SETTINGS_PARAM == 1);
        LockMemoryBank(FEATURE_MB, node);
    }

    /// <summary>
    /// Byte positions 0 to 3 map to red, purple, green and yellow, so a reply shorter than four
    /// bytes makes the indexing throw.
    /// </summary>
    private void ParseSettings(CommunicationMessage message)
    {
        FeatureData[FeatureSet.Lcu2070.RedGroupSettings].Rows.Add(new object[] { message.Data[0] });
        FeatureData[FeatureSet.Lcu2070.PurpleGroupSettings].Rows.Add(new object[] { message.Data[1] });
        FeatureData[FeatureSet.Lcu2070.GreenGroupSettings].Rows.Add(new object[] { message.Data[2] });
        FeatureData[FeatureSet.Lcu2070.YellowGroupSettings].Rows.Add(new object[] { message.Data[3] });
    }
}
