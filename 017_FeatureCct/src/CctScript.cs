using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

/// <summary>
/// Device script of the colour temperature: the driver keeps the index of the chosen temperature
/// (0-15) in one byte at address CCT_ADDR of memory bank FEATURE_MB.
/// </summary>
class CctScript : CctScriptBase
{
    private const ushort FEATURE_MB = 0xC104;
    private const byte CCT_ADDR = 0x04;

    public CctScript(ICommunicationManager commManager) : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FEATURE_MB };
    }

    protected override void OnReadNode(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, CCT_ADDR, 1, ProcessMessage, node);
    }

    protected override void OnWriteNode(int value, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, CCT_ADDR, new[] { (byte)value }, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void ProcessMessage(CommunicationMessage message)
    {
        AddCctValueRow(message.Data[0]);
    }
}
