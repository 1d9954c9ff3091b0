/*
 * Reads and writes an amplitude dimming curve on a network node through a single memory bank, and
 * keeps the decoded result as one row of a four-column table in the feature data. Callers use
 * ReadValues or WriteValues, which queue a deferred action; that action later calls the
 * device-level method. A read requests six bytes, and the callback UpdateValues decodes them into
 * a row. A write checks the ranges first, then packs the same six-byte layout between an unlock
 * and a lock of the bank.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Data;
using Utility.Types;

internal abstract class AmpDimScriptBase : FeatureScript
{

    protected AmpDimScriptBase(ICommunicationManager commManager) : base(commManager) 
    {
        // The table's columns are in the order StartVoltage, StopVoltage, StartLevel, StopLevel,
        // and AddValueRow fills them by position, so the two orders must match.
        DataTable valuesTable = new DataTable(Utility.FeatureSet.AmpDim.Values);
        valuesTable.Columns.Add(Utility.FeatureSet.AmpDim.StartVoltage, typeof(int));
        valuesTable.Columns.Add(Utility.FeatureSet.AmpDim.StopVoltage, typeof(int));
        valuesTable.Columns.Add(Utility.FeatureSet.AmpDim.StartLevel, typeof(int));
        valuesTable.Columns.Add(Utility.FeatureSet.AmpDim.StopLevel, typeof(int));
        FeatureData.Add(Utility.FeatureSet.AmpDim.Values, valuesTable);
    }

    #region Updates
    internal abstract void ReadValues(NetworkNode node);

    internal abstract void WriteValues(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node);

    protected abstract void ReadValuesFromDevice(NetworkNode node);

    protected abstract void WriteValuesToDevice(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node);
    #endregion

    protected void AddValueRow(int startVoltage, int stopVoltage, int startlevel, int stopLevel)
    {
        // The values go in by position, matching the column order set up in the constructor.
        FeatureData[Utility.FeatureSet.AmpDim.Values].Rows.Add(startVoltage, stopVoltage, startlevel, stopLevel);
    }
}

internal class AmpDimScript : AmpDimScriptBase
{
    internal AmpDimScript(ICommunicationManager commManager) : base(commManager)
    {
    }

    // feature MB
    private const ushort FEATURE_MB = 0xCB72;

    // data MBs
    private const byte VALUES_ADDRESS = 0x03;

    #region UsedMBs
    public override List<ushort> UsedMemoryBanks()
    {
        // Only the one feature bank is reported, because both reads and writes go only to
        // FEATURE_MB.
        return new List<ushort> { FEATURE_MB };
    }
    #endregion

    #region Updates
    internal override void ReadValues(NetworkNode node)
    {
        // clear feature data
        FeatureData[Utility.FeatureSet.AmpDimLed.Values].Clear();

        // The lambda is not run here; QueueAction holds it with the Read status and the node, and
        // ReadValuesFromDevice runs when the action is processed.
        QueueAction(
            () => ReadValuesFromDevice(node),
            Utility.FeatureSet.AmpDimLed.Values,
            ReadWriteStatus.Read,
            node);
    }

    internal override void WriteValues(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node)
    {
        // Levels are percentages from 0 to 100, and voltages run from 0 to 30000, which fits in a
        // short for Convert.ToInt16. An out-of-range value throws ArgumentException before
        // anything is cleared or queued.
        if (startlevel < 0 || startlevel > 100)
        {
            throw new ArgumentException(String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "StartLevel", "the app"));
        }
        if (stopLevel < 0 || stopLevel > 100)
        {
            throw new ArgumentException(String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "StopLevel", "the app"));
        }
        if (startVoltage < 0 || startVoltage > 30000)
        {
            throw new ArgumentException(String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "StartVoltage", "the standard"));
        }
        if (stopVoltage < 0 || stopVoltage > 30000)
        {
            throw new ArgumentException(String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "StopVoltage", "the standard"));
        }

        // clear feature data
        FeatureData[Utility.FeatureSet.AmpDimLed.Values].Clear();

        QueueAction(
            () => WriteValuesToDevice(startVoltage, stopVoltage, startlevel, stopLevel, node),
            Utility.FeatureSet.AmpDimLed.Values,
            ReadWriteStatus.Write,
            node);
    }

    protected override void ReadValuesFromDevice(NetworkNode node)
    {
        // Six bytes from offset VALUES_ADDRESS are read; UpdateValues is the callback that decodes
        // them.
        ReadMemoryBank(FEATURE_MB, VALUES_ADDRESS, 6, UpdateValues, node);
    }

    protected override void WriteValuesToDevice(int startVoltage, int stopVoltage, int startlevel, int stopLevel, NetworkNode node)
    {
        // Percent is scaled to a 0–255 byte: 50 gives 127.5, which Math.Round takes to 128 by
        // rounding to even, and 100 gives 255.
        int startLevelStep = (int)Math.Round(startlevel * 2.55);
        int stopLevelStep = (int)Math.Round(stopLevel * 2.55);

        // convert voltage values
        byte[] newValuesVoltageStart = BitConverter.GetBytes(Convert.ToInt16(startVoltage));
        // On a little-endian host this puts the high byte first, so 30000 (0x7530) becomes 0x75,
        // 0x30, the big-endian order that UpdateValues reads back.
        Array.Reverse(newValuesVoltageStart);
        byte[] newValuesVoltageStop = BitConverter.GetBytes(Convert.ToInt16(stopVoltage));
        Array.Reverse(newValuesVoltageStop);
        // The layout is start voltage high and low, start level, stop voltage high and low, stop
        // level.
        byte[] bytes = new byte[6];
        bytes[0] = newValuesVoltageStart[0];
        bytes[1] = newValuesVoltageStart[1];
        bytes[2] = (byte)startLevelStep;
        bytes[3] = newValuesVoltageStop[0];
        bytes[4] = newValuesVoltageStop[1];
        bytes[5] = (byte)stopLevelStep;
        // The write is placed between an unlock and a lock of the same bank.
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, VALUES_ADDRESS, bytes, node);
        LockMemoryBank(FEATURE_MB, node);

    }

    private void UpdateValues(CommunicationMessage message)
    {
        // Get the data
        var valStart = (message.Data[0] << 8) + message.Data[1];
        // This inverts the 2.55 scaling: a byte of 128 gives 50.196, which rounds to 50, so a
        // percent written and read back returns as the same value.
        int startLevel = (int)Math.Round(message.Data[2] / 2.55);
        var valStop = (message.Data[3] << 8) + message.Data[4];
        int stopLevel = (int)Math.Round(message.Data[5] / 2.55);

        AddValueRow(valStart, valStop, startLevel, stopLevel);
    }
    #endregion
}
