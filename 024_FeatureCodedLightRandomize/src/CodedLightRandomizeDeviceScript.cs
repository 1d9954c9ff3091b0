using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

class CodedLightRandomizeDeviceScript : CodedLightRandomizeScriptBase
{
    public CodedLightRandomizeDeviceScript(ICommunicationManager commManager) : base(commManager)
    {
    }

    //  Memory Banks
    private const ushort MB_CODEDLIGHTRANDOMIZE = (ushort)0x6417;

    //  Addresses
    private const byte RANDOM_DATA_ADDRESS = 8;

    /// <summary>
    /// Return the memory banks used by the feature (override from parent class)
    /// </summary>
    /// <returns>List of memory banks used</returns>
    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16> { MB_CODEDLIGHTRANDOMIZE };
    }

    protected override void Configure(bool enabled, NetworkNode node)
    {
        // The flag goes in the low byte: 3 when randomization is on, 2 when off, so a false
        // setting is still written explicitly.
        byte enableValue = (byte)(enabled ? 3 : 2);

        // The bank is unlocked for exactly the one two-byte write at address 8 and locked again.
        UnlockMemoryBank(MB_CODEDLIGHTRANDOMIZE, node);
        WriteMemoryBank(MB_CODEDLIGHTRANDOMIZE, RANDOM_DATA_ADDRESS, new byte[] { 0x00, enableValue }, node);
        LockMemoryBank(MB_CODEDLIGHTRANDOMIZE, node);
    }
}
