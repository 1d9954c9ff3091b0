using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using FeatureSet = Utility.FeatureSet;

/// <summary>
/// Test script of devices that hold the test in a memory bank: execution state, test id and test
/// result one after the other from the first address after the bank's header (last address,
/// checksum, lock byte). Writing the execution state and test id starts a test; the device gives
/// its result in the byte after them.
/// </summary>
internal class LptScript : LptScriptBase
{
    private const ushort LPT_MB = 0x6450;
    private const byte EXECUTION_STATE_ADDR = 0x03;
    private const byte VALUES_LENGTH = 3;

    public LptScript(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { LPT_MB };
    }

    protected override void LptScriptReadLptValues(NetworkNode node)
    {
        ReadMemoryBank(LPT_MB, EXECUTION_STATE_ADDR, VALUES_LENGTH, HandleMessage, node);
    }

    protected override void ExecuteWriteNode(byte executionState, byte testId, NetworkNode node)
    {
        UnlockMemoryBank(LPT_MB, node);
        WriteMemoryBank(LPT_MB, EXECUTION_STATE_ADDR, new[] { executionState, testId }, node);
        LockMemoryBank(LPT_MB, node);
    }

    /// <summary>
    /// One row of execution state, test id and test result.
    /// </summary>
    protected override void HandleMessage(CommunicationMessage message)
    {
        FeatureData[FeatureSet.Lpt.Values].Rows.Add(message.Data[0], message.Data[1], message.Data[2]);
    }
}
