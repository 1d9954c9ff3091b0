/*
 * Packs an enabled flag and a value into a byte buffer and writes it to a node's tag memory bank
 * through the base class, and maps integer codes to integer constants. The write is wrapped in
 * unlock and lock calls on the same bank.
 */
using System;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

class MemoryBankWriter : TagMemoryBase
{
    public MemoryBankWriter(ICommunicationManager commManager) : base(commManager) { }

    protected override void WriteStatusMemory(bool enabled, int value, NetworkNode node)
    {
        var     data = new byte[p.bn(2)];
        // Convert.ToByte gives 1 for true and 0 for false.
        data[p.bn(1)] = Convert.ToByte(enabled);
        // The cast keeps only the low 8 bits in an unchecked context, so 300 is stored as 44.
        data[p.bn(0)] = (byte)value;

        // The bank is unlocked before the write and locked again straight after it.
        base.UnlockMemoryBank((ushort)p.bn(5), node);
        base.WriteMemoryBank((ushort)p.bn(5), (byte)p.bn(4), data, node);
        base.LockMemoryBank((ushort)p.bn(5), node);
    }


    /// <summary>
    /// Codes not listed, such as 84 or 88, fall through to -1, which no listed code returns.
    /// </summary>
    internal static int SelectConstantByCode(int value)
    {
        switch (value)
        {
            case 77:
                return 27;
            case 78:
                return 3;
            case 79:
                return 23;
            case 80:
                return -30;
            case 81:
                return 1;
            case 82:
                return -29;
            case 83:
                return -31;
            case 85:
                return 2;
            case 86:
                return 0;
            case 87:
                return -32;
            case 89:
                return 31;
            case 94:
                return 50;
            case 96:
                return -8;
            case 98:
                return 60;
        }
        return -1;
    }
}
