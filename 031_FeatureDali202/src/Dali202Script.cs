using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

/// <summary>
/// Reads and writes the DALI-2 settings stored in the feature memory bank.
/// </summary>
internal class Dali202Script : Dali202ScriptBase
{
    /// <summary>
    /// Constant which holds the value of the feature memory bank.
    /// </summary>
    private const ushort FEATURE_MB = 48645;

    /// <summary>
    /// Constant which holds the value of the first address.
    /// </summary>
    private const byte FIRST_ADDRESS = 4;

    /// <summary>
    /// Constant which holds the value of the number of bytes which need to be read.
    /// </summary>
    private const byte NUMBER_OF_BYTES_FIRST = 2;

    /// <summary>
    /// Constant which holds the value of the second address.
    /// </summary>
    private const byte SECOND_ADDRESS = 10;

    /// <summary>
    /// Constant which holds the value of the number of bytes which need to be read.
    /// </summary>
    private const byte NUMBER_OF_BYTES_SECOND = 5;

    /// <summary>
    /// Initializes a new instance of the <see cref="Dali202Script" /> class.
    /// </summary>
    /// <param name="commManager">The communication manager.</param>
    public Dali202Script(ICommunicationManager commManager)
     : base(commManager)
    {
    }

    /// <summary>Return the memory banks used in this script.</summary>
    /// <returns>Returns used memory banks.</returns>
    public override List<ushort> UsedMemoryBanks()
    {
        // Only the feature bank is reported, because both address ranges this script reads and
        // writes lie in it.
        return new List<ushort> { FEATURE_MB };
    }

    /// <summary>Reads the first address data.</summary>
    /// <param name="node">The node.</param>
    protected override void ReadFirstMemoryBank(NetworkNode node)
    {
        // Two bytes from address 4: emergency level, then prolong time.
        this.ReadMemoryBank(FEATURE_MB, FIRST_ADDRESS, NUMBER_OF_BYTES_FIRST, this.OnFirstDataRead, node);
    }

    /// <summary>Reads the second address data.</summary>
    /// <param name="node">The node.</param>
    protected override void ReadSecondMemoryBank(NetworkNode node)
    {
        // Five bytes from address 10, covering the test intervals, the timeout and the lamp times.
        this.ReadMemoryBank(FEATURE_MB, SECOND_ADDRESS, NUMBER_OF_BYTES_SECOND, this.OnSecondDataRead, node);
    }

    /// <summary>Unlocks the feature memory bank, writes the settings and locks it again.</summary>
    /// <param name="firstData">The first data.</param>
    /// <param name="secondData">The second data.</param>
    /// <param name="node">The node.</param>
    protected override void WriteMemoryBanks(byte[] firstData, byte[] secondData, NetworkNode node)
    {
        // Unlock, both writes and lock run in this order inside one queued action, so the bank is
        // locked again after the writes.
        this.UnlockMemoryBank(FEATURE_MB, node);
        this.WriteMemoryBank(FEATURE_MB, FIRST_ADDRESS, firstData, node);
        this.WriteMemoryBank(FEATURE_MB, SECOND_ADDRESS, secondData, node);
        this.LockMemoryBank(FEATURE_MB, node);
    }

    /// <summary>Invokes after the data is read from the device and sets it in Feature data dictionary.</summary>
    /// <param name="message">The current communication message.</param>
    private void OnFirstDataRead(CommunicationMessage message)
    {
        // Each byte becomes one row in its table; the read clears the tables beforehand, so after
        // a read each table holds a single row.
        this.FeatureData[FeatureSet.Dali202.EmergencyLevel].Rows.Add(message.Data[0]);
        this.FeatureData[FeatureSet.Dali202.ProlongTime].Rows.Add(message.Data[1]);
    }

    /// <summary>Invokes after the data is read from the device and sets it in Feature data dictionary.</summary>
    /// <param name="message">The message.</param>
    private void OnSecondDataRead(CommunicationMessage message)
    {
        // Byte order at address 10: 0 function test interval, 1 duration test interval, 2 test
        // timeout, 3 lamp emergency time, 4 lamp total operation time. The rows are added by
        // index, so the statement order does not matter.
        this.FeatureData[FeatureSet.Dali202.FunctionTestInterval].Rows.Add(message.Data[0]);
        this.FeatureData[FeatureSet.Dali202.TestExecutionTimeout].Rows.Add(message.Data[2]);
        this.FeatureData[FeatureSet.Dali202.LampTotalOperationTime].Rows.Add(message.Data[4]);
        this.FeatureData[FeatureSet.Dali202.DurationTestInterval].Rows.Add(message.Data[1]);
        this.FeatureData[FeatureSet.Dali202.LampEmergencyTime].Rows.Add(message.Data[3]);
    }
}
