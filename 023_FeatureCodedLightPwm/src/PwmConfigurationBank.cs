/*
 * Reads and writes a node's PWM duty cycles, offset tables, calibrated LED current, reference
 * voltage and per-bank CRC bytes across three memory banks. Each write unlocks a bank, writes and
 * locks it again through the base class. Each read hands ReadMemoryBank a callback that decodes
 * big-endian bytes into a row for the base class. Written bytes are also copied into one CRC
 * buffer per bank, so a bank's reset method (PrepareTables, LoadDefaultOffsets or
 * ApplyCalibration) must run before its writes, and its Write…Crc method after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureCodedLightPwm;
using FeatureGenerics;
using NetworkLayout;
using Utility;

internal class PwmConfigurationBank : CodedLightPwmScript
{
    /// <summary>
    /// Bank numbers, addresses, the byte mask and the offset limits all come from the resource
    /// table when the type is first used, so the code here never holds their values.
    /// </summary>
    private static readonly ushort ConfigurationBank = (ushort) ResourceAccessor.GetIntElement(24);
    private static readonly ushort Offset10To50Bank = (ushort) ResourceAccessor.GetIntElement(25);
    private static readonly ushort Offset60To100Bank = (ushort) ResourceAccessor.GetIntElement(26);
    private static readonly byte CalibratedLedCurrentAddress = (byte) ResourceAccessor.GetIntElement(27);
    private static readonly byte ReferenceVoltageAddress = (byte) ResourceAccessor.GetIntElement(28);
    private static readonly byte ConfigurationCrcAddress = (byte) ResourceAccessor.GetIntElement(29);
    private static readonly byte OffsetCrcAddress = (byte) ResourceAccessor.GetIntElement(30);
    private static readonly int ByteMask = ResourceAccessor.GetIntElement(31);
    /// <summary>
    /// MaxOffsetValue and MinOffsetValue are inclusive bounds: PackAndWriteOffsets rejects a value
    /// only when it is strictly above or below them.
    /// </summary>
    private static readonly int MaxOffsetValue = ResourceAccessor.GetIntElement(32);
    private static readonly int MinOffsetValue = ResourceAccessor.GetIntElement(33);

    /// <summary>
    /// The bytes written to each bank since its CRC was last reset, in write order.
    /// </summary>
    private List<byte> _calculateConfigurationCrc;
    /// <summary>
    /// Null until LoadDefaultOffsets runs, and only that method replaces it, so writing to the
    /// 10–50 bank first throws a NullReferenceException in PackAndWriteOffsets.
    /// </summary>
    private List<byte> _calculateOffset10To50Crc;
    /// <summary>
    /// Null until ApplyCalibration runs, and only that method replaces it; it collects bytes for
    /// the 60–100 bank.
    /// </summary>
    private List<byte> _calculateOffset60To100Crc;

    public PwmConfigurationBank(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    /// <summary>
    /// Names the three banks this script reads and writes.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { ConfigurationBank, Offset10To50Bank, Offset60To100Bank };
    }

    /// <summary>
    /// Each level becomes two big-endian bytes in a two-byte slot chosen by its percent, so ten
    /// levels from 10 to 100 fill addresses 4 to 23. That is the same 20-byte span ReadDutyCycles
    /// reads back.
    /// </summary>
    protected override void WriteDutyCycles(List<PwmLevel> dutyCycles, NetworkNode node)
    {
        UnlockMemoryBank(ConfigurationBank, node);
        foreach (var dutyCycle in dutyCycles)
        {
            var pwmData = PackData(dutyCycle.RawValue);
            // Integer division sets the slot: 30% gives 4 + 2 * 2 = 8, 100% gives 22, and 35%
            // shares slot 8 with 30%.
            var address = (byte) (4 + (dutyCycle.Percent / 10 - 1) * 2);
            // The CRC buffer takes bytes in write order, so the stored CRC only matches when
            // PrepareTables runs before the writes and WriteConfigurationCrc after them.
            _calculateConfigurationCrc.AddRange(pwmData);
            WriteMemoryBank(ConfigurationBank, address, pwmData, node);
        }
        LockMemoryBank(ConfigurationBank, node);
    }

    protected override void ReadDutyCycles(NetworkNode node)
    {
        // Reads 20 bytes from address 4, which is ten two-byte values; OnDutyCyclesRead splits
        // them.
        ReadMemoryBank(ConfigurationBank, 4, 20, OnDutyCyclesRead, node);
    }

    /// <summary>
    /// Only the last entry's percent chooses the bank, so every entry in one call goes to the same
    /// bank; a mixed list puts all entries in the bank the last entry chooses. Each percent owns a
    /// 50-byte block of five 10-byte buffers. An empty list makes Last() throw before any bank is
    /// unlocked.
    /// </summary>
    protected override void WriteOffsets(List<CodedLightBuffers> offsets, NetworkNode node)
    {
        if (offsets.Last().Percent > 50)
        {
            UnlockMemoryBank(Offset60To100Bank, node);
            try
            {
                foreach (var offset in offsets)
                {
                    // 60% maps to address 4 and 70% to 54; the +10 … +40 steps place the five
                    // 10-byte buffers back to back within the 50-byte block.
                    var address = (byte) (4 + (offset.Percent / 10 - 6) * 50);
                    PackAndWriteOffsets(offset.FirstBuffer, address, Offset60To100Bank, node);
                    PackAndWriteOffsets(offset.SecondBuffer, (byte) (address + 10), Offset60To100Bank, node);
                    PackAndWriteOffsets(offset.ThirdBuffer, (byte) (address + 20), Offset60To100Bank, node);
                    PackAndWriteOffsets(offset.FourthBuffer, (byte) (address + 30), Offset60To100Bank, node);
                    PackAndWriteOffsets(offset.FifthBuffer, (byte) (address + 40), Offset60To100Bank, node);
                }
            }
            finally
            {
                // A value out of range throws from PackAndWriteOffsets; the bank is locked again
                // all the same.
                LockMemoryBank(Offset60To100Bank, node);
            }
            return;
        }

        UnlockMemoryBank(Offset10To50Bank, node);
        try
        {
            foreach (var offset in offsets)
            {
                // 10% maps to 4 and 50% to 4 + 4 * 50 = 204, so the five blocks span addresses 4
                // to 253.
                var address = (byte) (4 + (offset.Percent / 10 - 1) * 50);
                PackAndWriteOffsets(offset.FirstBuffer, address, Offset10To50Bank, node);
                PackAndWriteOffsets(offset.SecondBuffer, (byte) (address + 10), Offset10To50Bank, node);
                PackAndWriteOffsets(offset.ThirdBuffer, (byte) (address + 20), Offset10To50Bank, node);
                PackAndWriteOffsets(offset.FourthBuffer, (byte) (address + 30), Offset10To50Bank, node);
                PackAndWriteOffsets(offset.FifthBuffer, (byte) (address + 40), Offset10To50Bank, node);
            }
        }
        finally
        {
            LockMemoryBank(Offset10To50Bank, node);
        }
    }

    /// <summary>
    /// Reads one 50-byte block at the same address WriteOffsets used for that percent. Any percent
    /// other than 10 to 50 in steps of ten matches no case and starts no read.
    /// </summary>
    protected override void ApplyOffsetPercent(NetworkNode node, int percent)
    {
        const byte blockSize = 50;
        var address = (byte) (4 + (percent / 10 - 1) * blockSize);
        switch (percent)
        {
            case 10:
                ReadMemoryBank(Offset10To50Bank, address, blockSize, OnOffsets10PercentRead, node);
                break;
            case 20:
                ReadMemoryBank(Offset10To50Bank, address, blockSize, OnOffsets20PercentRead, node);
                break;
            case 30:
                ReadMemoryBank(Offset10To50Bank, address, blockSize, OnOffsets30PercentRead, node);
                break;
            case 40:
                ReadMemoryBank(Offset10To50Bank, address, blockSize, OnOffsets40PercentRead, node);
                break;
            case 50:
                ReadMemoryBank(Offset10To50Bank, address, blockSize, OnOffsets50PercentRead, node);
                break;
        }
    }

    /// <summary>
    /// Same as ApplyOffsetPercent for the 60–100 bank; for example 90% reads 50 bytes from 4 + 3 *
    /// 50 = 154.
    /// </summary>
    protected override void ApplyOffsetRamp(NetworkNode node, int percent)
    {
        const byte blockSize = 50;
        var address = (byte) (4 + (percent / 10 - 6) * blockSize);
        switch (percent)
        {
            case 60:
                ReadMemoryBank(Offset60To100Bank, address, blockSize, OnOffsets60PercentRead, node);
                break;
            case 70:
                ReadMemoryBank(Offset60To100Bank, address, blockSize, OnOffsets70PercentRead, node);
                break;
            case 80:
                ReadMemoryBank(Offset60To100Bank, address, blockSize, OnOffsets80PercentRead, node);
                break;
            case 90:
                ReadMemoryBank(Offset60To100Bank, address, blockSize, OnOffsets90PercentRead, node);
                break;
            case 100:
                ReadMemoryBank(Offset60To100Bank, address, blockSize, OnOffsets100PercentRead, node);
                break;
        }
    }

    /// <summary>
    /// The bytes join the configuration CRC buffer before the write is sent, so that CRC covers
    /// duty cycles, current and voltage in whatever order their write methods were called.
    /// </summary>
    protected override void WriteCalibratedLedCurrent(ushort data, NetworkNode node)
    {
        var pwms = PackData(data);
        _calculateConfigurationCrc.AddRange(pwms);

        UnlockMemoryBank(ConfigurationBank, node);
        WriteMemoryBank(ConfigurationBank, CalibratedLedCurrentAddress, pwms, node);
        LockMemoryBank(ConfigurationBank, node);
    }

    protected override void ReadCalibratedLedCurrent(NetworkNode node)
    {
        // Two bytes, matching the big-endian pair written by WriteCalibratedLedCurrent.
        ReadMemoryBank(ConfigurationBank, CalibratedLedCurrentAddress, 2, OnCalibratedLedCurrentRead, node);
    }

    protected override void WriteReferenceVoltage(ushort data, NetworkNode node)
    {
        var pwms = PackData(data);
        _calculateConfigurationCrc.AddRange(pwms);

        UnlockMemoryBank(ConfigurationBank, node);
        WriteMemoryBank(ConfigurationBank, ReferenceVoltageAddress, pwms, node);
        LockMemoryBank(ConfigurationBank, node);
    }

    protected override void ReadReferenceVoltage(NetworkNode node)
    {
        ReadMemoryBank(ConfigurationBank, ReferenceVoltageAddress, 2, OnReferenceVoltageRead, node);
    }

    protected override void ReadConfigurationCrc(NetworkNode node)
    {
        // The stored CRC is a single byte.
        ReadMemoryBank(ConfigurationBank, ConfigurationCrcAddress, 1, OnConfigurationCrcRead, node);
    }

    /// <summary>
    /// Replaces the configuration CRC buffer, dropping bytes from earlier writes; until it first
    /// runs, the buffer is null and the configuration write methods throw.
    /// </summary>
    protected override void PrepareTables()
    {
        _calculateConfigurationCrc = new List<byte>();
    }

    protected override void WriteConfigurationCrc(NetworkNode node)
    {
        // Covers only the bytes gathered since the last PrepareTables, in the order they
        // were added, not what the bank holds.
        var calculatedCrc = Calculation.Calculate8BitPolynomialCrcWithInversedOutput(_calculateConfigurationCrc.ToArray());
        UnlockMemoryBank(ConfigurationBank, node);
        WriteMemoryBank(ConfigurationBank, ConfigurationCrcAddress, new[] { calculatedCrc }, node);
        LockMemoryBank(ConfigurationBank, node);
    }

    protected override void ReadOffset10To50Crc(NetworkNode node)
    {
        ReadMemoryBank(Offset10To50Bank, OffsetCrcAddress, 1, OnOffset10To50CrcRead, node);
    }

    /// <summary>
    /// Starts a fresh CRC buffer for the 10–50 offset bank.
    /// </summary>
    protected override void LoadDefaultOffsets()
    {
        _calculateOffset10To50Crc = new List<byte>();
    }

    /// <summary>
    /// The CRC includes buffers written earlier in a WriteOffsets call that later threw on an
    /// out-of-range value, because those bytes were already added.
    /// </summary>
    protected override void WriteOffset10To50Crc(NetworkNode node)
    {
        var calculatedCrc = Calculation.Calculate8BitPolynomialCrcWithInversedOutput(_calculateOffset10To50Crc.ToArray());
        UnlockMemoryBank(Offset10To50Bank, node);
        WriteMemoryBank(Offset10To50Bank, OffsetCrcAddress, new[] { calculatedCrc }, node);
        LockMemoryBank(Offset10To50Bank, node);
    }

    protected override void ReadOffset60To100Crc(NetworkNode node)
    {
        ReadMemoryBank(Offset60To100Bank, OffsetCrcAddress, 1, OnOffset60To100CrcRead, node);
    }

    /// <summary>
    /// Starts a fresh CRC buffer for the 60–100 offset bank.
    /// </summary>
    protected override void ApplyCalibration()
    {
        _calculateOffset60To100Crc = new List<byte>();
    }

    protected override void WriteOffset60To100Crc(NetworkNode node)
    {
        var calculatedCrc = Calculation.Calculate8BitPolynomialCrcWithInversedOutput(_calculateOffset60To100Crc.ToArray());
        UnlockMemoryBank(Offset60To100Bank, node);
        WriteMemoryBank(Offset60To100Bank, OffsetCrcAddress, new[] { calculatedCrc }, node);
        LockMemoryBank(Offset60To100Bank, node);
    }

    /// <summary>
    /// Splits a 16-bit value high byte first; the cast to byte keeps only the low eight bits of
    /// each masked part.
    /// </summary>
    private static byte[] PackData(ushort data)
    {
        var pwms = new byte[2];
        pwms[0] = (byte) (data >> 8 & ByteMask);
        pwms[1] = (byte) (data & ByteMask);
        return pwms;
    }

    /// <summary>
    /// Only the first five values are packed, yet all values are range-checked. A buffer shorter
    /// than five passes the check and then throws an IndexOutOfRangeException while packing.
    /// Negative shorts are sign-extended by the shift, so their high byte carries the sign bits,
    /// and ParseOffsetValues turns the pair back into the same short.
    /// </summary>
    private void PackAndWriteOffsets(short[] data, byte address, ushort memoryBank, NetworkNode node)
    {
        // The whole buffer is checked before any byte is packed or sent, so a value out of range
        // writes nothing for this buffer, though buffers written earlier in the same call stay
        // written; WriteOffsets locks the bank again.
        if (data.Any(value => (value > MaxOffsetValue) || (value < MinOffsetValue)))
        {
            // The message is built from two argument names, not from the limits or the rejected
            // value.
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                Arguments.Pwm0, Arguments.Pwm10));
        }

        var pwms = new byte[10];
        pwms[0] = (byte) (data[0] >> 8 & ByteMask);
        pwms[1] = (byte) (data[0] & ByteMask);
        pwms[2] = (byte) (data[1] >> 8 & ByteMask);
        pwms[3] = (byte) (data[1] & ByteMask);
        pwms[4] = (byte) (data[2] >> 8 & ByteMask);
        pwms[5] = (byte) (data[2] & ByteMask);
        pwms[6] = (byte) (data[3] >> 8 & ByteMask);
        pwms[7] = (byte) (data[3] & ByteMask);
        pwms[8] = (byte) (data[4] >> 8 & ByteMask);
        pwms[9] = (byte) (data[4] & ByteMask);

        // Only the two offset banks are tracked here; duty-cycle and configuration bytes reach
        // their CRC through their own write methods.
        if (memoryBank == Offset10To50Bank)
        {
            _calculateOffset10To50Crc.AddRange(pwms);
        }
        if (memoryBank == Offset60To100Bank)
        {
            _calculateOffset60To100Crc.AddRange(pwms);
        }
        WriteMemoryBank(memoryBank, address, pwms, node);
    }

    /// <summary>
    /// Assumes at least 20 data bytes. Pair i becomes the level for i * 10 + 10 percent, so the
    /// first pair is 10% and the tenth is 100%.
    /// </summary>
    private void OnDutyCyclesRead(CommunicationMessage message)
    {
        var dutyCycles = new List<PwmLevel>();
        var index = 0;
        for (var i = 0; i < 10; i++)
        {
            var value = (ushort) ((message.Data[index] << 8) + message.Data[index + 1]);
            // For example, bytes 3 and 232 at pair index 4 give RawValue 3 * 256 + 232 = 1000 for
            // the 50% level.
            dutyCycles.Add(new PwmLevel((byte) (i * 10 + 10)) { RawValue = value });
            index += 2;
        }
        AppendDutyCycleRows(dutyCycles);
    }

    private void OnOffsets10PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 10);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent, buffers);
    }

    private void OnOffsets20PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 20);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent, buffers);
    }

    private void OnOffsets30PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 30);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent, buffers);
    }

    private void OnOffsets40PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 40);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent, buffers);
    }

    private void OnOffsets50PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 50);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent, buffers);
    }

    private void OnOffsets60PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 60);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent, buffers);
    }

    private void OnOffsets70PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 70);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent, buffers);
    }

    private void OnOffsets80PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 80);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent, buffers);
    }

    private void OnOffsets90PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 90);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent, buffers);
    }

    private void OnOffsets100PercentRead(CommunicationMessage message)
    {
        var buffers = ParseOffsetBuffers(message, 100);
        AddOffsetRow(Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent, buffers);
    }

    /// <summary>
    /// Mirrors the write layout: a 50-byte block holds five buffers at offsets 0, 10, 20, 30 and
    /// 40, counted from the start of the data that was read.
    /// </summary>
    private CodedLightBuffers ParseOffsetBuffers(CommunicationMessage message, int percent)
    {
        var index = 0;
        var first = ParseOffsetValues(message, index);
        var second = ParseOffsetValues(message, index + 10);
        var third = ParseOffsetValues(message, index + 20);
        var fourth = ParseOffsetValues(message, index + 30);
        var fifth = ParseOffsetValues(message, index + 40);

        return new CodedLightBuffers((byte) percent)
        {
            FirstBuffer = first,
            SecondBuffer = second,
            ThirdBuffer = third,
            FourthBuffer = fourth,
            FifthBuffer = fifth
        };
    }

    /// <summary>
    /// Reads five big-endian pairs from index onward. The cast to short makes sums above 32767
    /// negative, so bytes 255 and 254 give 65534, which becomes -2.
    /// </summary>
    private short[] ParseOffsetValues(CommunicationMessage message, int index)
    {
        var values = new short[5];
        for (var i = 0; i < values.Length; i++)
        {
            values[i] = (short) ((message.Data[index] << 8) + message.Data[index + 1]);
            index += 2;
        }

        return values;
    }

    private void OnReferenceVoltageRead(CommunicationMessage message)
    {
        // Big-endian: bytes 1 and 44 give 1 * 256 + 44 = 300.
        var value = (ushort) ((message.Data[0] << 8) + message.Data[1]);
        AddReferenceVoltageRow(value);
    }

    private void OnCalibratedLedCurrentRead(CommunicationMessage message)
    {
        var value = (ushort) ((message.Data[0] << 8) + message.Data[1]);
        AddCalibratedCurrentRow(value);
    }

    /// <summary>
    /// Passes on the stored CRC byte as read.
    /// </summary>
    private void OnConfigurationCrcRead(CommunicationMessage message)
    {
        AddConfigurationCrcRow(message.Data[0]);
    }

    private void OnOffset10To50CrcRead(CommunicationMessage message)
    {
        AddOffset10To50CrcRow(message.Data[0]);
    }

    private void OnOffset60To100CrcRead(CommunicationMessage message)
    {
        AddOffset60To100CrcRow(message.Data[0]);
    }
}
