/*
 * Reads and writes the relay behavior byte at offset 4 of memory bank 0x9C00 on a network node. A
 * read appends the returned byte as a row in the script's relay-behavior table, and a write
 * unlocks the bank, writes and locks it again.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using Utility;

internal class RelayBehaviorScript : SrBridgeRelayScript
{
    private const ushort FEATURE_MB = 0x9C00;

    private const byte ENABLED_ADDR = 4;
    /// <summary>
    /// Constructor which takes ICommunicationManager object
    /// </summary>
    /// <param name="commManager"></param>
    public RelayBehaviorScript(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        List<ushort> data = new List<ushort> { FEATURE_MB };
        return data;
    }

    protected override void ReadRelayBehavior(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, (message) =>
        {
            // Only the first byte of the reply is kept; RequestRead has cleared the table before
            // queuing this read.
            FeatureData[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior].Rows.Add(message.Data[0]);
        }, node);
    }

    protected override void WriteRelayBehavior(byte[] relayBehavior, NetworkLayout.NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        // The whole array is written from offset 4, so its length sets how many bytes change.
        WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, relayBehavior, node);
        LockMemoryBank(FEATURE_MB, node);
    }
}
