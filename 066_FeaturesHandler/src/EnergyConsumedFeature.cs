/*
 * Implements the energy counter reads and the counter reset for memory bank 51203. The consumed
 * counter sits at offset 10 and the total counter at offset 4, and each is six bytes long. Each
 * read goes through ReadMemoryBank with a callback that copies the reply, decodes it as a
 * big-endian unsigned integer and appends it to the table the base class created. The reset
 * instead writes a command packet to bank 51202.
 */
using CommLayer;
using CommLayerInterface;
using FeaturesHandler.Activity;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

internal class EnergyConsumedFeature : EnergyConsumedFeatureBase
{
    internal const string ScriptId = nameof(EnergyConsumedFeature);

    private const ushort GENERIC_ZENTEVIK_CONTROLS_DC = 51203;
    private const byte ENERGY_CONSUMED_OFFSET = 10;
    private const byte ENERGY_CONSUMED_LENGTH = 6;
    private const byte ENERGY_CONSUMED_TOTAL_OFFSET = 4;
    private const byte ENERGY_CONSUMED_TOTAL_LENGTH = 6;

    private const ushort GENERIC_CMD_ENTRY = 51202;
    private const byte SUBCMD_ENERGY_RESET_COUNTER_CONSUMED = 0x00;       

    private const byte COMMAND = 4;

    public EnergyConsumedFeature(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<UInt16>();
    }

    protected override void RequestEnergyConsumed(NetworkLayout.NetworkNode node)
    {
        this.ReadMemoryBank(GENERIC_ZENTEVIK_CONTROLS_DC, ENERGY_CONSUMED_OFFSET,
            ENERGY_CONSUMED_LENGTH, this.OnEnergyConsumedReceived, node);
    }

    protected override void RequestEnergyConsumedTotal(NetworkLayout.NetworkNode node)
    {
        this.ReadMemoryBank(GENERIC_ZENTEVIK_CONTROLS_DC, ENERGY_CONSUMED_TOTAL_OFFSET,
            ENERGY_CONSUMED_TOTAL_LENGTH, this.OnEnergyConsumedTotalReceived, node);
    }

    protected override void ResetEnergyReadingsCall(NetworkLayout.NetworkNode node)
    {
        // The packet is eight bytes, all zero except the last, which carries the reset subcommand.
        var packet = new byte[8];
        packet[7] = SUBCMD_ENERGY_RESET_COUNTER_CONSUMED;
        this.WriteCommandEntry(GENERIC_CMD_ENTRY, COMMAND, packet, node, true);
    }
        

    protected override void OnEnergyConsumedReceived(CommunicationMessage message)
    {
        AddEnergyConsumedRow(ToEnergyCounterValue(ExtractMessageData(message)));
    }
    protected override void OnEnergyConsumedTotalReceived(CommunicationMessage message)
    {
        AddEnergyConsumedTotalRow(ToEnergyCounterValue(ExtractMessageData(message)));
    }

    protected UInt64 ToEnergyCounterValue(Byte[] energyCounters)
    {
        // The six device bytes land in positions 2 to 7 of an eight-byte buffer, so the two top
        // bytes stay zero and the result fits in 48 bits.
        var bytes = new Byte[8];

        // Only the first six input bytes are used, and an input shorter than six throws
        // IndexOutOfRangeException.
        bytes[2] = energyCounters[0];

        bytes[3] = energyCounters[1];

        bytes[4] = energyCounters[2];

        bytes[5] = energyCounters[3];

        bytes[6] = energyCounters[4];

        bytes[7] = energyCounters[5];

        // The buffer is big-endian, so it is reversed on little-endian hosts before BitConverter
        // reads it; device bytes 00 00 00 00 01 00 give 256.
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(bytes);
        }


        return BitConverter.ToUInt64(bytes, 0);
    }

    protected Byte[] ExtractMessageData(CommunicationMessage message)
    {
        var bytes = new Byte[message.Data.Length];

        for (int i = 0; i < message.Data.Length; i++)
        {
            bytes[i] = message.Data[i];
        }
        return bytes;
    }
}
