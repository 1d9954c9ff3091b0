/*
 * Maps the dwell-time values onto device memory: enabled lives in bank VALUES_MB and active in
 * bank ACTIVE_MB, each at offset 0x04. A read sends a memory-bank request whose reply callback
 * turns the first byte into a bool and appends it to the matching table, while a write unlocks the
 * bank, writes the bytes and locks it again.
 */
using System.Collections.Generic;

using CommLayer;
using CommLayerInterface;

using FeatureGenerics;
using NetworkLayout;
using FeatureGenerics.Scripts;
using Utility;
using Utility.Types;



/// <summary>
/// this an implementation specific script.
/// </summary>
internal class DwellTimeMemoryScript : DwellTimeScript
{
    private const ushort VALUES_MB = 0x9000;
    private const ushort ACTIVE_MB = 0x9100;
    private const byte ACTIVE_ADDR = 0x04;
    private const byte VALUES_ADDR = 0x04;
    public DwellTimeMemoryScript(ICommunicationManager commManager) : base(commManager){}                

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { VALUES_MB, ACTIVE_MB };
    }

    protected override void ReadActiveBank(NetworkNode node)
    {   
        ReadMemoryBank(ACTIVE_MB, ACTIVE_ADDR, 0x01, ReadResponse_Active, node);            
    }

    protected override void WriteActiveBank(byte[] data, NetworkNode node)
    {
        UnlockMemoryBank(ACTIVE_MB, node);
        WriteMemoryBank(ACTIVE_MB, ACTIVE_ADDR, data, node);
        LockMemoryBank(ACTIVE_MB, node);
    }

    
    protected override void ReadEnabledBank(NetworkNode node)
    {
        ReadMemoryBank(VALUES_MB, VALUES_ADDR, 0x01, ReadResponse_Values, node);
    }

    protected override void WriteEnabledBank(byte[] data, NetworkNode node)
    {
        UnlockMemoryBank(VALUES_MB, node);
        WriteMemoryBank(VALUES_MB, VALUES_ADDR, data, node);
        LockMemoryBank(VALUES_MB, node);
    }


    private void ReadResponse_Active(CommLayerInterface.CommunicationMessage message)
    {            
        // Only a first byte of exactly 0x01 gives true; 0x00, 0x02 or 0xFF all give false.
        bool dataValue = message.Data[0] == 0x01;

        // This appends a row rather than setting one, so ReadActive clears the table first and the
        // data handler finds the fresh value at row 0.
        FeatureData[FeatureSet.DwellTime.Active].Rows.Add(dataValue);
    }
    

    private void ReadResponse_Values(CommLayerInterface.CommunicationMessage message)
    {
        bool dataValue = message.Data[0] == 0x01;

        FeatureData[FeatureSet.DwellTime.Enabled].Rows.Add(dataValue);
    }
    


}
