using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

/// <summary>
/// Device script of field task tuning: the value is one byte, the percentage, in the feature's
/// memory bank; it is written between an unlock and a lock of the bank. (The bank and place are
/// not given in the sources.)
/// </summary>
internal class FieldTaskTuningDeviceScript : FieldTaskTuningScript
{
    private const ushort FIELD_TASK_TUNING_MB = 0xCC;

    private const byte FIELD_TASK_TUNING_ADDR = 0x03;

    public FieldTaskTuningDeviceScript(ICommunicationManager commManager) : base(commManager)
    {
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FIELD_TASK_TUNING_MB };
    }

    protected override void GetFieldTaskTuningValueViaNetwork(NetworkNode node)
    {
        ReadMemoryBank(FIELD_TASK_TUNING_MB, FIELD_TASK_TUNING_ADDR, 1, HandleMessage, node);
    }

    protected override void OnNodeWrite(int fieldTaskTuningValue, NetworkNode node)
    {
        UnlockMemoryBank(FIELD_TASK_TUNING_MB, node);
        WriteMemoryBank(FIELD_TASK_TUNING_MB, FIELD_TASK_TUNING_ADDR, new[] { (byte)fieldTaskTuningValue }, node);
        LockMemoryBank(FIELD_TASK_TUNING_MB, node);
    }

    protected override void HandleMessage(CommunicationMessage message)
    {
        AddTableRow(message.Data[0]);
    }
}
