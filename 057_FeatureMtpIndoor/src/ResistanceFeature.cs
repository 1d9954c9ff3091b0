/*
 * Stores an NTC resistance and beta value pair for a node. Reads issue two 2-byte reads, and a
 * shared field pairs their responses into one table row. Writes convert each value to two bytes,
 * high byte first, and write both inside a single unlock/lock of the bank. Public methods only
 * clear the table and queue work; the queued overloads perform the memory-bank requests.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using static Utility.FeatureSet;

/// <summary>
/// Adds a resistance/beta table to FeatureData and reads or writes both NTC values as 16-bit words in
/// the configuration memory bank.
/// </summary>
internal class ResistanceFeature : DimmerTypeB
{
    /// <summary>
    /// This field holds the beta value from the first read response until the resistance response
    /// arrives and the row is built.
    /// </summary>
    private int _betaValue;

    internal ResistanceFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        #region DataSets

        DataTable registanceTable = new DataTable(MtpIndoor.FeatureId);
        registanceTable.Columns.Add(MtpIndoor.ResistanceValue, typeof(int));
        registanceTable.Columns.Add(MtpIndoor.BetaValue, typeof(int));
        FeatureData.Add(MtpIndoor.Resistance, registanceTable);

        #endregion
    }

    internal void ReadResistance(NetworkNode node)
    {
        FeatureData[MtpIndoor.Resistance].Clear();
        QueueAction(() => Resistance_Callback(node), MtpIndoor.Resistance, ReadWriteStatus.Read, node);
    }

    internal void WriteResistance(int resistance, int betaValue, NetworkNode node)
    {
        // These checks keep both values within 0..65535, so the later `Convert.ToUInt16` calls
        // cannot overflow.
        if(resistance < 0 || resistance > 65535)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "resistance", "65535"));

        if(betaValue < 0 || betaValue > 65535)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "betavalue", "65535"));

        FeatureData[MtpIndoor.Resistance].Clear();
        QueueAction(() => Resistance_Callback(resistance, betaValue, node), MtpIndoor.Resistance, ReadWriteStatus.Write, node);
    }

    private void Resistance_Callback(NetworkNode node)
    {
        // Beta is requested before resistance because the handler stores beta and only adds a row
        // when the resistance response comes in. That row then uses whatever `_betaValue` holds at
        // that moment.
        ReadMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.NtcBeatValueAddress, 2, Resistance_Callback, node);
        ReadMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.NtcResistanceAddress, 2, Resistance_Callback, node);
    }

    private void Resistance_Callback(int resistance, int betaValue, NetworkNode node)
    {
        byte[] registanceArray = BitConverter.GetBytes(Convert.ToUInt16(resistance));
        byte[] betaValueArray = BitConverter.GetBytes(Convert.ToUInt16(betaValue));
        // `BitConverter` uses machine byte order. On a little-endian machine, 4000 (0x0FA0)
        // becomes {0xA0, 0x0F}, and reversing it gives {0x0F, 0xA0}, high byte first, matching how
        // the read handler decodes.
        Array.Reverse(registanceArray);
        Array.Reverse(betaValueArray);

        UnlockMemoryBank(MtpIndoor.CfgMemoryBank, node);
        WriteMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.NtcBeatValueAddress, betaValueArray, node);
        WriteMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.NtcResistanceAddress, registanceArray, node);
        LockMemoryBank(MtpIndoor.CfgMemoryBank, node);
    }

    private void Resistance_Callback(CommunicationMessage message)
    {
        // Responses are routed by address. Decoding is big-endian, so data {0x0F, 0xA0} gives
        // 4000.
        if(message.Addr == MtpIndoor.NtcBeatValueAddress)
            _betaValue = (message.Data[0] << 8) + message.Data[1];

        if(message.Addr == MtpIndoor.NtcResistanceAddress)
        {
            int value = (message.Data[0] << 8) + message.Data[1];
            // A row is added only on the resistance response, so each read produces one row
            // holding both values.
            FeatureData[MtpIndoor.Resistance].Rows.Add(value, _betaValue);
        }
    }
}
