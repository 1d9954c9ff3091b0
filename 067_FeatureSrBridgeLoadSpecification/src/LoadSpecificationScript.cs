/*
 * Handles the device side of the feature. It reads and writes a six-byte block that starts at
 * offset 0x04 of memory bank 0x9D00, and parses the bytes it reads into the base class's two
 * tables.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

internal class LoadSpecificationScript : LoadSpecificationScriptBase
{
    private const ushort FEATURE_MB = 0x9D00;
    private const byte LOAD_SPECIFICATION_START = 0x04;
    private const int FIRST_BYTE_SHIFT = 8;
    
    public LoadSpecificationScript(CommLayer.ICommunicationManager commManager) : base(commManager)
    { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>()
        {
            FEATURE_MB
        };
    }

    private void HandleValues(CommunicationMessage message)
    {
        // Power limit is big-endian in bytes 0 and 1, e.g. 0x01, 0x2C gives 256 + 44 = 300; bytes
        // 2 to 4 are not parsed.
        this.FeatureData[FeatureSet.SrBridgeLoadSpecification.PowerLimit].Rows.Add((message.Data[0] << FIRST_BYTE_SHIFT) + message.Data[1]);
        this.FeatureData[FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel].Rows.Add(message.Data[5]);
    }

    protected override void ReadLoadSpecification(NetworkNode node)
    {
        this.ReadMemoryBank(FEATURE_MB, LOAD_SPECIFICATION_START, 6, HandleValues, node);
    }

    protected override void WriteLoadSpecification(byte[] data, NetworkNode node)
    {
        // The write is bracketed by unlocking and relocking the same bank.
        this.UnlockMemoryBank(FEATURE_MB, node);
        this.WriteMemoryBank(FEATURE_MB, LOAD_SPECIFICATION_START, data, node);
        this.LockMemoryBank(FEATURE_MB, node);
    }

}
