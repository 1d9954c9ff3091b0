/*
 * Reads and writes one fixed region of a single memory bank on a network node for the Dali102
 * feature. ExecuteNodeAction reads 28 bytes from bank address 4 onward and hands the reply to
 * MemoryReadHandler. That handler turns each byte, plus one two-byte value, into a row in the
 * matching FeatureData table. ExecuteValuesAction writes a given byte array back from the same
 * address, with an unlock before it and a lock after it.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

internal class Dali102MemoryFeature : Dali102FeatureScript {
    private const ushort FEATURE_MB = 24320;
    private const byte FIRST_ADDRESS = 4;
    /// <summary>
    /// Spans Data[0] through Data[27], which is the highest index MemoryReadHandler reads.
    /// </summary>
    private const byte NUMBER_OF_BYTES = 28;

    public Dali102MemoryFeature(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks() {
        return new List<ushort> { FEATURE_MB };
    }

    protected override void ExecuteNodeAction(NetworkNode node) {
        ReadMemoryBank(FEATURE_MB, FIRST_ADDRESS, NUMBER_OF_BYTES, MemoryReadHandler, node);
    }

    /// <summary>
    /// The values start at bank address 4, the same start the read uses, so values[n] lands where
    /// Data[n] is read from.
    /// </summary>
    protected override void ExecuteValuesAction(byte[] values, NetworkNode node) {
        //Let's issue and unlock, write, lock
        UnlockMemoryBank(FEATURE_MB, node);
        //Write the values out
        WriteMemoryBank(FEATURE_MB, FIRST_ADDRESS, values, node);
        //Now let's lock the bank memory
        LockMemoryBank(FEATURE_MB, node);
    }

    private void MemoryReadHandler(CommunicationMessage message) {
        // Data is indexed from the start of the read at address 4, so Data[n] is bank address 4 +
        // n, in the layout the data handler writes.
        byte[] shortAddr = { message.Data[10], message.Data[11] };
        // Data[10] is the high byte and Data[11] the low byte, but BitConverter reads in host
        // order, so the pair is reversed on little-endian hosts. For example, 0x01 then 0x02 gives
        // 0x0102 = 258 on any host.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(shortAddr);

        ushort gearGroup = BitConverter.ToUInt16(shortAddr, 0);

        // Each reply adds exactly one row to each of the 27 tables below, and nothing is cleared
        // here, so repeated reads keep adding rows.
        FeatureData[Utility.FeatureSet.Dali102.MinLevel].Rows.Add(message.Data[2]);
        FeatureData[Utility.FeatureSet.Dali102.MaxLevel].Rows.Add(message.Data[3]);
        FeatureData[Utility.FeatureSet.Dali102.FadeRate].Rows.Add(message.Data[4]);
        FeatureData[Utility.FeatureSet.Dali102.FadeTime].Rows.Add(message.Data[5]);
        FeatureData[Utility.FeatureSet.Dali102.ExtendedFadeTimeBase].Rows.Add(message.Data[6]);
        FeatureData[Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier].Rows.Add(message.Data[7]);
        FeatureData[Utility.FeatureSet.Dali102.ShortAddress].Rows.Add(message.Data[8]);
        FeatureData[Utility.FeatureSet.Dali102.OperatingMode].Rows.Add(message.Data[9]);
        // PowerOnLevel and SystemFailureLevel come from the first two bytes, though they are added
        // here out of index order.
        FeatureData[Utility.FeatureSet.Dali102.PowerOnLevel].Rows.Add(message.Data[0]);
        FeatureData[Utility.FeatureSet.Dali102.SystemFailureLevel].Rows.Add(message.Data[1]);
        FeatureData[Utility.FeatureSet.Dali102.GearGroups].Rows.Add(gearGroup);
        // Scene0 through Scene15 take Data[12] through Data[27] in order, right after the two
        // group bytes.
        FeatureData[Utility.FeatureSet.Dali102.Scene0].Rows.Add(message.Data[12]);
        FeatureData[Utility.FeatureSet.Dali102.Scene1].Rows.Add(message.Data[13]);
        FeatureData[Utility.FeatureSet.Dali102.Scene2].Rows.Add(message.Data[14]);
        FeatureData[Utility.FeatureSet.Dali102.Scene3].Rows.Add(message.Data[15]);
        FeatureData[Utility.FeatureSet.Dali102.Scene4].Rows.Add(message.Data[16]);
        FeatureData[Utility.FeatureSet.Dali102.Scene5].Rows.Add(message.Data[17]);
        FeatureData[Utility.FeatureSet.Dali102.Scene6].Rows.Add(message.Data[18]);
        FeatureData[Utility.FeatureSet.Dali102.Scene7].Rows.Add(message.Data[19]);
        FeatureData[Utility.FeatureSet.Dali102.Scene8].Rows.Add(message.Data[20]);
        FeatureData[Utility.FeatureSet.Dali102.Scene9].Rows.Add(message.Data[21]);
        FeatureData[Utility.FeatureSet.Dali102.Scene10].Rows.Add(message.Data[22]);
        FeatureData[Utility.FeatureSet.Dali102.Scene11].Rows.Add(message.Data[23]);
        FeatureData[Utility.FeatureSet.Dali102.Scene12].Rows.Add(message.Data[24]);
        FeatureData[Utility.FeatureSet.Dali102.Scene13].Rows.Add(message.Data[25]);
        FeatureData[Utility.FeatureSet.Dali102.Scene14].Rows.Add(message.Data[26]);
        FeatureData[Utility.FeatureSet.Dali102.Scene15].Rows.Add(message.Data[27]);
    }
}
