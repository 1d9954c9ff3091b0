/*
 * Reads addresses 4 to 54 of memory bank 51203 in one request and turns the reply into a single
 * row of energy meter values. The handler slices fields out of the reply by device address. It
 * decodes counters as big-endian unsigned integers of four or six bytes and unit bytes as signed
 * values, then appends the array as one row of the Values table.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

internal class EnergyMeterValuesFeature : EnergyMeterFeatureBase
{
    internal const string ScriptId = nameof(EnergyMeterValuesFeature);

    private const ushort FEATURE_MB = 51203;
    private const byte START_ADDR = 4;
    private const byte LENGTH = 51;
    private const int BYTE_LENGTH = 8;

    public EnergyMeterValuesFeature(ICommunicationManager commManager) : base(commManager, null) { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<UInt16> { FEATURE_MB };
    }

    protected override void HandleValuesResponse(CommunicationMessage message)
    {
        // The array length and several indexes and offsets come from ResourceReader rather than
        // literals; addresses 4, 10, 21 and 22 match the offsets that the single-field features
        // read.
        var values = new object[ResourceReader.GetInt(51)];
        values[0] = ReadEnergyCounter(ExtractBytes(message.Data, 4, 6));
        values[1] = ReadEnergyCounter(ExtractBytes(message.Data, 10, 6));
        values[2] = unchecked((sbyte)ExtractBytes(message.Data, ResourceReader.GetInt(60), 1)[0]);
        values[3] = ReadEnergyCounter(ExtractBytes(message.Data, ResourceReader.GetInt(14), 4));
        values[4] = unchecked((sbyte)ExtractBytes(message.Data, 21, 1)[0]);
        values[5] = unchecked((sbyte)ExtractBytes(message.Data, 22, 1)[0]);
        values[6] = ReadEnergyCounter(ExtractBytes(message.Data, ResourceReader.GetInt(38), 6));
        values[7] = ReadEnergyCounter(ExtractBytes(message.Data, ResourceReader.GetInt(119), 6));
        values[8] = ReadEnergyCounter(ExtractBytes(message.Data, ResourceReader.GetInt(23), 4));
        values[ResourceReader.GetInt(18)] = ReadEnergyCounter(ExtractBytes(message.Data, ResourceReader.GetInt(31), 6));
        values[10] = ReadEnergyCounter(ExtractBytes(message.Data, ResourceReader.GetInt(64), 6));
        values[ResourceReader.GetInt(17)] = ReadEnergyCounter(ExtractBytes(message.Data, 51, 4));

        this.FeatureData[FeatureSet.EnergyMeter.Values].Rows.Add(values);
    }

    protected override void ReadValuesFromDevice(NetworkNode node)
    {
        this.ReadMemoryBank(FEATURE_MB, START_ADDR, LENGTH, this.HandleValuesResponse, node);
    }

    protected virtual byte[] ExtractBytes(byte[] message, int adress, int length)
    {
        // Addresses become reply indexes by subtracting START_ADDR: address 51 with length 4 takes
        // indexes 47 to 50, the last bytes of the 51-byte reply.
        return message.ToList().GetRange(adress - START_ADDR, length).ToArray();
    }

    protected virtual UInt64 ReadEnergyCounter(byte[] energyCounters)
    {
        // Shorter counters are zero-padded at the front to eight bytes, so the four bytes 00 00 01
        // 02 become 258.
        var padding = new byte[BYTE_LENGTH - energyCounters.Length];
        var bytes = energyCounters.ToList();
        bytes.InsertRange(0, padding);

        if (BitConverter.IsLittleEndian)
        {
            bytes.Reverse();
        }

        return BitConverter.ToUInt64(bytes.ToArray(), 0);
    }
}
