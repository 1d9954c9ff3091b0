/*
 * Maps the four scene settings onto two bytes of one memory bank. Reading fetches two bytes from
 * offset 0x04 and splits each byte into its low and high nibble. Writing unlocks the bank, writes
 * the given bytes, sends a store command through the command-entry bank, then locks the bank
 * again.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using Utility;

internal class Lcu2071MemoryHandler : Lcu2071Script
{
    private const ushort FEATURE_MB = 0x6446; // 25 670 is the decimal value of hex: 0x6446
    private const byte PBU_SETTINGS_START = 0x04;
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x643d; // 25 661 is the decimal value of hex: 0x643d
    private const byte PBU_2071_SETTINGS_CMD = 0x76;

    private const int STORE_PBU_SETTINGS_PARAM = 0x01;

    private const int FIRST_NIBBLE_MASK = 0x0F;
    private const int SECOND_NIBBLE_SHIFT = 0x04;

    public Lcu2071MemoryHandler(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FEATURE_MB };
    }

    protected override void ReadNodeValues(NetworkNode node)
    {
        // Requests two bytes starting at offset 0x04; PbuSettingsDone receives the reply.
        ReadMemoryBank(FEATURE_MB, PBU_SETTINGS_START, 2, PbuSettingsDone, node);
    }

    protected override void WriteNodeValues(byte[] data, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, PBU_SETTINGS_START, data, node);
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PBU_2071_SETTINGS_CMD, new byte[] { Convert.ToByte(STORE_PBU_SETTINGS_PARAM) }, node, STORE_PBU_SETTINGS_PARAM == 1);
        LockMemoryBank(FEATURE_MB, node);
    }

    private void PbuSettingsDone(CommunicationMessage message)
    {
        // Each byte packs two four-bit settings, the low nibble through the 0x0F mask and the high
        // nibble through the shift, so every value is 0–15; e.g. Data[0] = 0x2B gives Red 11 and
        // Purple 2.
        FeatureData[FeatureSet.Lcu2071.RedSceneSettings].Rows.Add((message.Data[0] & FIRST_NIBBLE_MASK));
        FeatureData[FeatureSet.Lcu2071.PurpleSceneSettings].Rows.Add((message.Data[0] >> SECOND_NIBBLE_SHIFT));
        FeatureData[FeatureSet.Lcu2071.GreenSceneSettings].Rows.Add((message.Data[1] & FIRST_NIBBLE_MASK));
        FeatureData[FeatureSet.Lcu2071.YellowSceneSettings].Rows.Add((message.Data[1] >> SECOND_NIBBLE_SHIFT));
    }
}
