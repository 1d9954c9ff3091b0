/*
 * Gets the brown-out level by reading one byte at BROWN_OUT_LEVEL_ADDR in FEATURE_MB, and sets it
 * through a command entry in CONTROLS_CMD_MB instead of writing that bank.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;
using static Utility.FeatureSet;

internal class BrownOutLevelFeature : BrownOutFeatureBase
{
    protected const ushort FEATURE_MB = 25617; // 0x6411
    protected const byte BROWN_OUT_LEVEL_ADDR = 4; // 0x04

    protected const ushort CONTROLS_CMD_MB = 25602; // 0x6402
    protected const byte TOUCH_AND_DIM_CMD = 117; // 0x75

    public BrownOutLevelFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        
    }

    public override List<ushort> UsedMemoryBanks()
    {
        // Only FEATURE_MB is listed, which is the bank this chain reads directly.
        return new List<ushort> { FEATURE_MB };
    }

    protected override void ReadBrownOutLevel(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, BROWN_OUT_LEVEL_ADDR, 1, OnBrownOutLevelRead, node);
    }

    protected override void WriteBrownOutLevel(int brownOutLevel, NetworkNode node)
    {
        // The command payload is two bytes: the level in byte 0 and a zero in byte 1. The cast
        // keeps only the low 8 bits of the int.
        byte[] data = new byte[2];
        data[0] = (byte)brownOutLevel;
        data[1] = 0x00;

        WriteCommandEntry(CONTROLS_CMD_MB, TOUCH_AND_DIM_CMD, data, node, true);
    }

    protected void OnBrownOutLevelRead(CommunicationMessage message)
    {
        // The byte widens to int, so 0x32 becomes a row of 50.
        AddBrownOutLevelRow(message.Data[0]);
    }
}
