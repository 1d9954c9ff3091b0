/*
 * Reads and writes the settings of a coded light injector in one memory bank of a network node,
 * and computes an 8-bit CRC over what a write pass has set. Each Reset method requests a byte
 * range of the bank and hands the reply to a callback, which appends one row to the matching
 * FeatureData table. Each Set method first records its bytes in _calculateCrc under their bank
 * offset, then unlocks the bank, writes and locks it again. ResetCrcValue joins the recorded
 * blocks in offset order, computes the CRC and writes it with the same unlock, write, lock
 * sequence, while OnReset empties the map for the next pass. Within a pass, setters must therefore
 * run before ResetCrcValue, and each offset may be set at most once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

/// <summary>
/// Its only state of its own is the CRC map. All device access goes through ReadMemoryBank,
/// WriteMemoryBank, UnlockMemoryBank and LockMemoryBank, and every one of those calls names the
/// bank IndexLookup.fr(15).
/// </summary>
internal class CodedLightFeatureLoader : CodedLightInjectorFeature
{
    /// <summary>
    /// The bytes written in the current pass, keyed by their offset in the bank.
    /// </summary>
    private Dictionary<byte, List<byte>> _calculateCrc;

    /// <summary>
    /// commManager goes straight to the base constructor; this class keeps no reference of its own
    /// to it.
    /// </summary>
    public CodedLightFeatureLoader(ICommunicationManager commManager) : base(commManager)
    {
        // The map starts empty, so a CRC computed before any setter runs covers no bytes at all.
        _calculateCrc = new Dictionary<byte, List<byte>>();
    }

    public override List<ushort> UsedMemoryBanks()
    {
        // Builds a new one-element list on each call, holding the same bank that every read and
        // write in this class passes as its first argument.
        return new List<ushort>() { (ushort)IndexLookup.fr(15) };
    }

    #region ### @SIGNAL 'UseRandomData' ###

    /// <summary>
    /// Records the flag for the CRC, then writes it as a single byte at the UseRandomData offset
    /// inside one unlock, write, lock sequence.
    /// </summary>
    protected override void SetUseRandomData(bool enabled, NetworkNode node)
    {
        // true becomes 1 and false becomes 0. The reader treats any nonzero byte as true, so the
        // value survives a write followed by a read.
        var use = enabled ? (byte)0x1 : (byte)0x0;

        // The value is recorded for the CRC before the device write. Dictionary.Add throws on a
        // duplicate key, so each field can be applied only once between OnReset calls. The
        // exception happens before any bank access, so the bank stays as it was.
        _calculateCrc.Add((byte)IndexLookup.fr(9), new List<byte>() { use });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            // The loop over 0, 1, 2 with a switch only fixes the order unlock, write, lock. Each
            // case runs exactly once per call, in that order.
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    // Case 0 opens the same bank that case 1 then writes to.
                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    // The byte goes to the same offset it was recorded under for the CRC, so the
                    // map and the bank hold matching data for this field.
                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(9), new[] { use }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    // Relocks the bank. If none of the three calls throws, the method returns with
                    // the bank locked again.
                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    protected override void ResetUseRandomData(NetworkNode node)
    {
        // Requests one byte at the UseRandomData offset. The value is not returned here; it
        // arrives later in Signal_ReadUseRandomData.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(9), 1, Signal_ReadUseRandomData, node);
    }

    /// <summary>
    /// Appends a bool row in which any nonzero first byte counts as true, so 0x01 and 0x02 both
    /// give true. Every reply adds a new row rather than replacing one, so repeated resets leave
    /// several rows. A reply with no data bytes throws IndexOutOfRangeException on Data[0].
    /// </summary>
    void Signal_ReadUseRandomData(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.UseRandomData].Rows.Add(message.Data[0] > 0);
    }

    #endregion // ### @SIGNAL 'UseRandomData' ###

    #region ### @SIGNAL 'Enabled' ###

    protected override void ResetEnabled(NetworkNode node)
    {
        // The same one-byte read as the other flags, at the Enabled offset.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(10), 1, Signal_ReadEnabled, node);
    }

    /// <summary>
    /// Uses the same nonzero-is-true rule as the other flag callbacks.
    /// </summary>
    void Signal_ReadEnabled(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.Enabled].Rows.Add(message.Data[0] > 0);
    }

    /// <summary>
    /// Has the same shape as SetUseRandomData, but uses the Enabled offset for both the CRC key and
    /// the write.
    /// </summary>
    protected override void SetEnabled(bool enabled, NetworkNode node)
    {
        var use = enabled ? (byte)0x1 : (byte)0x0;

        // Like every setter, this adds its byte to the CRC map before the write. A second setter on
        // the same key before OnReset throws here.
        _calculateCrc.Add((byte)IndexLookup.fr(10), new List<byte>() { use });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    // Writes the one flag byte at the Enabled offset, matching the key recorded
                    // above.
                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(10), new[] { use }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'Enabled' ###

    #region ### @SIGNAL 'AbsRel' ###

    protected override void ResetAbsRel(NetworkNode node)
    {
        // Reads one raw byte at the AbsRel offset.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(16), 1, Signal_ReadAbsRel, node);
    }

    /// <summary>
    /// Stores the byte unchanged instead of turning it into a bool, so all values from 0 to 255 are
    /// kept.
    /// </summary>
    void Signal_ReadAbsRel(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.AbsRel].Rows.Add(message.Data[0]);
    }

    /// <summary>
    /// The byte is written unchanged, and no range check is made, so any value from 0 to 255
    /// reaches the device.
    /// </summary>
    protected override void SetAbsRel(byte data, NetworkNode node)
    {
        // If a bank call below throws, this entry is already in the map and still counts toward
        // the next CRC, and the key stays taken until OnReset.
        _calculateCrc.Add((byte)IndexLookup.fr(16), new List<byte>() { data });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    // Writes a one-byte array built from data at the AbsRel offset.
                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(16), new[] { data }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'AbsRel' ###

    #region ### @SIGNAL 'DataLength' ###

    protected override void ResetDataLength(NetworkNode node)
    {
        // Reads one byte at the DataLength offset.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(17), 1, Signal_ReadDataLength, node);
    }

    /// <summary>
    /// Stores the raw byte. This class does not interpret the length in any way.
    /// </summary>
    void Signal_ReadDataLength(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.DataLength].Rows.Add(message.Data[0]);
    }

    protected override void SetDataLength(byte data, NetworkNode node)
    {
        // Uses the DataLength offset as the CRC key, so this byte's place in the CRC input follows
        // that offset and not the order in which the setters are called.
        _calculateCrc.Add((byte)IndexLookup.fr(17), new List<byte>() { data });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(17), new[] { data }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'DataLength' ###

    #region ### @SIGNAL 'CodedLightData' ###

    protected override void ResetCodedLightData(NetworkNode node)
    {
        // Reads a block whose length is (byte)IndexLookup.fr(3), starting at the data offset. The
        // whole reply is kept.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(18), (byte)IndexLookup.fr(3), Signal_ReadCodedLightData, node);
    }

    /// <summary>
    /// Unlike the other callbacks, which store a number or a bool, this one stores the reply as the
    /// string built by Conversion.ParseByteArrayToHexString.
    /// </summary>
    void Signal_ReadCodedLightData(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.CodedLightData].Rows.Add(Conversion.ParseByteArrayToHexString(message.Data));
    }

    /// <summary>
    /// The only setter besides SetSymbolRate that writes a block of several bytes at one offset.
    /// </summary>
    protected override void SetCodedLightData(byte[] data, NetworkNode node)
    {
        // new List<byte>(data) copies the array, so later changes to the caller's array do not
        // change the CRC input. A null array throws ArgumentNullException here, before any bank
        // access. The whole block is one map entry, and its bytes enter the CRC together in their
        // own order.
        _calculateCrc.Add((byte)IndexLookup.fr(18), new List<byte>(data));

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    // Writes data.Length bytes in one call. The read in ResetCodedLightData uses a
                    // fixed count instead.
                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(18), data, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'CodedLightData' ###

    #region ### @SIGNAL 'UseCrc' ###

    protected override void ResetUseCrc(NetworkNode node)
    {
        // Reads the one-byte UseCrc flag.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(6), 1, Signal_ReadUseCrc, node);
    }

    /// <summary>
    /// Nonzero means true, as in the other flag callbacks.
    /// </summary>
    void Signal_ReadUseCrc(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.UseCrc].Rows.Add(message.Data[0] > 0);
    }

    protected override void SetUseCrc(bool enabled, NetworkNode node)
    {
        var use = enabled ? (byte)0x1 : (byte)0x0;

        // The UseCrc flag is itself part of the CRC input. ResetCrcValue never reads this flag and
        // computes and writes a CRC whatever it holds.
        _calculateCrc.Add((byte)IndexLookup.fr(6), new List<byte>() { use });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(6), new[] { use }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'UseCrc' ###

    #region ### @SIGNAL 'CrcPreloadValue' ###

    protected override void ResetCrcPreloadValue(NetworkNode node)
    {
        // Reads one byte at the CrcPreloadValue offset.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(3), 1, Signal_ReadCrcPreloadValue, node);
    }

    /// <summary>
    /// Stores the raw preload byte.
    /// </summary>
    void Signal_ReadCrcPreloadValue(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.CrcPreloadValue].Rows.Add(message.Data[0]);
    }

    protected override void SetCrcPreloadValue(byte data, NetworkNode node)
    {
        // The preload value enters the CRC only as an ordinary data byte at its key position.
        // ResetCrcValue does not pass it to the CRC calculation in any other way.
        _calculateCrc.Add((byte)IndexLookup.fr(3), new List<byte>() { data });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(3), new[] { data }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'CrcPreloadValue' ###

    #region ### @SIGNAL 'Imi' ###

    protected override void ResetImi(NetworkNode node)
    {
        // Reads the one-byte Imi value.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(7), 1, Signal_ReadImi, node);
    }

    /// <summary>
    /// Stores the raw byte without conversion.
    /// </summary>
    void Signal_ReadImi(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.Imi].Rows.Add(message.Data[0]);
    }

    protected override void SetImi(byte data, NetworkNode node)
    {
        // Recorded under the Imi offset, which sets its position among the CRC bytes.
        _calculateCrc.Add((byte)IndexLookup.fr(7), new List<byte>() { data });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(7), new[] { data }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'Imi' ###

    #region ### @SIGNAL 'Ipi' ###

    protected override void ResetIpi(NetworkNode node)
    {
        // Reads the one-byte Ipi value.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(8), 1, Signal_ReadIpi, node);
    }

    /// <summary>
    /// Stores the raw byte without conversion.
    /// </summary>
    void Signal_ReadIpi(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.Ipi].Rows.Add(message.Data[0]);
    }

    protected override void SetIpi(byte data, NetworkNode node)
    {
        // Recorded under the Ipi offset; a second SetIpi in the same pass throws here.
        _calculateCrc.Add((byte)IndexLookup.fr(8), new List<byte>() { data });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(8), new[] { data }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'Ipi' ###

    #region ### @SIGNAL 'SymbolRate' ###

    protected override void ResetSymbolRate(NetworkNode node)
    {
        // Reads (byte)IndexLookup.fr(1) bytes from the SymbolRate offset. The callback uses the
        // first two of them.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(11), (byte)IndexLookup.fr(1), Signal_ReadSymbolRate, node);
    }

    void Signal_ReadSymbolRate(CommunicationMessage message)
    {
        // Data[0] is the high byte, and the shift binds tighter than the |. For example {0x01,
        // 0x2C} gives 0x0100 | 0x2C = 0x012C = 300. A reply shorter than two bytes throws here.
        ushort symbolRate = (ushort)(message.Data[1] | message.Data[0] << 8);

        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.SymbolRate].Rows.Add(symbolRate);
    }

    /// <summary>
    /// The only setter that changes the order of its input before recording and writing it.
    /// </summary>
    protected override void SetSymbolRate(byte[] data, NetworkNode node)
    {
        // Reverses the caller's array in place, so after return it holds the reversed order. For
        // example {0x2C, 0x01} becomes {0x01, 0x2C}, which the reader decodes as 300.
        Array.Reverse(data);

        // Records the bytes after reversal, so the CRC sees them in the same order the bank
        // receives them.
        _calculateCrc.Add((byte)IndexLookup.fr(11), new List<byte>(data));

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    // Writes data.Length bytes. Nothing here checks that exactly two bytes were
                    // passed, while the reader decodes only two.
                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(11), data, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'SymbolRate' ###

    #region ### @SIGNAL 'ModulationDepth' ###

    protected override void ResetModulationDepth(NetworkNode node)
    {
        // Reads the one-byte ModulationDepth value.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(19), 1, Signal_ReadModulationDepth, node);
    }

    /// <summary>
    /// Stores the raw byte without conversion.
    /// </summary>
    void Signal_ReadModulationDepth(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.ModulationDepth].Rows.Add(message.Data[0]);
    }

    protected override void SetModulationDepth(byte data, NetworkNode node)
    {
        // Recorded under the ModulationDepth offset for the CRC before the write.
        _calculateCrc.Add((byte)IndexLookup.fr(19), new List<byte>() { data });

        //// NC SET FIELD ACTIONS

        #region -fields-

        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(19), new[] { data }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'ModulationDepth' ###

    #region ### @SIGNAL 'CRC' ###

    protected override void ResetCrcData(NetworkNode node)
    {
        // Reads the CRC byte that the device currently holds.
        ReadMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(20), 1, Signal_ReadCrc, node);
    }

    /// <summary>
    /// Only records the byte. Nothing here compares it with a CRC computed from _calculateCrc.
    /// </summary>
    void Signal_ReadCrc(CommunicationMessage message)
    {
        //// NA GET NODE ACTIONS
        FeatureData[FeatureSet.CodedLightInjector.Crc].Rows.Add(message.Data[0]);
    }

    /// <summary>
    /// This replaces the collection so that a new write pass starts with no blocks. If it is
    /// skipped between passes, the next setter on an already-used key throws in
    /// Dictionary.Add.
    /// </summary>
    protected override void OnReset()
    {
        _calculateCrc = new Dictionary<byte, List<byte>>();
    }

    /// <summary>
    /// Computes and writes the CRC without changing the map, so calling it twice in one pass writes
    /// the same byte both times. The CRC byte is not added to the map, so it never becomes part of
    /// its own input.
    /// </summary>
    protected override void ResetCrcValue(NetworkNode node)
    {
        List<byte> wholeData = new List<byte>();

        // CRC needs to be in order, sort list by key
        foreach (var keyValue in _calculateCrc.OrderBy(i => i.Key))
        {
            // For example, entries with keys 5 holding {0x01} and 2 holding {0xAA, 0xBB} give
            // {0xAA, 0xBB, 0x01}, whichever setter ran first. Bytes within a block keep their
            // order.
            wholeData.AddRange(keyValue.Value.ToArray());
        }

        // The CRC covers only the blocks collected since the last OnReset. A field that was
        // not written in this pass adds nothing to the CRC, even though the device still holds a
        // value for it. With no blocks collected, the CRC is computed over an empty array.
        byte calculatedCrc = Calculation.Calculate8BitPolynomialCrcWithInversedOutput(wholeData.ToArray());

        #region -fields-

        // The loop runs the same unlock, write, lock sequence as every setter, but with the
        // computed CRC as the data. It has to run after all setter calls of a pass so that
        // the CRC matches what was written.
        foreach (byte field in new byte[] { 0, 1, 2 })
        {
            switch (field)
            {
                case 0:
                    #region -field: node-

                    #region -action: setter-

                    UnlockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 1:
                    #region -field: node-

                    #region -action: setter-

                    // Writes the single computed CRC byte at the CRC offset.
                    WriteMemoryBank((ushort)IndexLookup.fr(15), (byte)IndexLookup.fr(20), new[] { calculatedCrc }, node);

                    #endregion // -action: setter-
                    break;
                #endregion // -field: node-

                case 2:
                    #region -field: node-

                    #region -action: setter-

                    // Relocks the bank after the CRC write, in the same way every setter does.
                    LockMemoryBank((ushort)IndexLookup.fr(15), node);

                    #endregion // -action: setter-
                    break;

                    #endregion // -field: node-
            }
        }

        #endregion // -fields-
    }

    #endregion // ### @SIGNAL 'CRC' ###
}
