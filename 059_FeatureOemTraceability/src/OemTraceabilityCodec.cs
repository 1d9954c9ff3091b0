/*
 * Converts OEM traceability data between a view model and a fixed-layout byte buffer, or its hex
 * text form, taking field positions, widths and shifts from DataTables lookups. In each codec, the
 * four overrides send text through the hex conversion helpers into the same parse or build path
 * that raw bytes use. Parsing reads the shared device fields first. It then reads either the
 * identification block or, in the extended codec, the service tag and designation, and then the
 * trailing additional info. Building allocates a zeroed buffer of AdditionalInfoLength and writes
 * the same groups in that order. The two validator classes run inherited text and date checks over
 * the fields that each layout carries.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

/// <summary>
/// Base layout with device fields, an identification block and trailing additional info; the
/// extended subclass reuses its static helpers and WriteDeviceFields.
/// </summary>
internal class OemTraceabilityCodec : OemFieldConverter {
    public override void SetFromText(string input, FeatureOemTraceability.OemTraceabilityViewModelData model) {
        byte[] bytes = Utility.Conversion.ParseHexStringToByteArray(input);
        ParseBytes(bytes, model);
    }
    /// <summary>
    /// The text output is the hex form of the same buffer that GetAsBytes returns.
    /// </summary>
    public override string GetAsText(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        return Utility.Conversion.ParseByteArrayToHexString(BuildBytes(model));
    }
    public override void SetFromBytes(byte[] input, FeatureOemTraceability.OemTraceabilityViewModelData model) {
        ParseBytes(input, model);
    }
    public override byte[] GetAsBytes(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        return BuildBytes(model);
    }

    /// <summary>
    /// Copies input into output starting at location; only the elements of output change, and a
    /// write past its end throws IndexOutOfRangeException.
    /// </summary>
    internal static void CopyBytesToOffset(byte[] input, int location, ref byte[] output, bool reverse = true)
    {
        // Array.Reverse works in place, so the caller's array is altered. On a little-endian host,
        // BitConverter gives a ushort low byte first, so 0x1234 arrives as 34 12 and is flipped to
        // 12 34.
        if (BitConverter.IsLittleEndian && reverse)
        {
            Array.Reverse(input);
        }

        // The start index and step come from table entries, and the input length bounds the loop,
        // so the number of bytes written follows the input and not any field width.
        for (int i = DataTables.GetInt(2); i < input.Length; i += DataTables.GetInt(3))
        {
            output[location + i] = input[i]; // Add the byte to the output array
        }
    }

    /// <summary>
    /// Parses byte array data into the ViewModel
    /// </summary>
    /// <param name="input">byte array containing the data</param>
    /// <param name="model">ViewModel to populate</param>
    internal static void ReadDeviceFields(byte[] input, FeatureOemTraceability.OemTraceabilityViewModelData model)
    {
        // Each field is sliced with Skip and Take and decoded by ReadPackedInt, which picks its
        // branch from the slice length. A slice cut short by the end of the input therefore has a
        // different length and may be decoded by a different branch.
        model.NominalInputPower.Value = ReadPackedInt(input.Take(DataTables.GetInt(6)).ToArray());
        model.MinAcMainsVoltage.Value = ReadPackedInt(input.Skip(DataTables.GetInt(6)).Take(DataTables.GetInt(6)).ToArray());
        model.MaxAcMainsVoltage.Value = ReadPackedInt(input.Skip(DataTables.GetInt(0)).Take(DataTables.GetInt(6)).ToArray());
        model.InputPowerAtNominalInputPower.Value = ReadPackedInt(input.Skip(DataTables.GetInt(4)).Take(DataTables.GetInt(3)).ToArray());
        model.InputPowerAtPhysicalMinLevel.Value = ReadPackedInt(input.Skip(DataTables.GetInt(9)).Take(DataTables.GetInt(3)).ToArray());
        model.DaliDimLevelPfZeroDotNine.Value = ReadPackedInt(input.Skip(DataTables.GetInt(10)).Take(DataTables.GetInt(3)).ToArray());
        model.DaliDimLevelPfZeroDotEight.Value = ReadPackedInt(input.Skip(DataTables.GetInt(11)).Take(DataTables.GetInt(3)).ToArray());
        model.DaliDimLevelPfZeroDotSeven.Value = ReadPackedInt(input.Skip(DataTables.GetInt(12)).Take(DataTables.GetInt(3)).ToArray());
        // A BitArray built from bytes maps bit 0 to the least significant bit of the first byte,
        // so the two flags are read by bit position within the taken bytes.
        var bitArray = new BitArray(input.Skip(DataTables.GetInt(13)).Take(DataTables.GetInt(3)).ToArray());
        model.IndependentOccupancySensorPresent.Value = bitArray.Get(DataTables.GetInt(2));
        model.LsiDevicePresent.Value = bitArray.Get(DataTables.GetInt(3));
        model.NominalLightOutput.Value = ReadPackedInt(input.Skip(DataTables.GetInt(14)).Take(DataTables.GetInt(6)).ToArray());
        model.Cct.Value = ReadPackedInt(input.Skip(DataTables.GetInt(15)).Take(DataTables.GetInt(6)).ToArray());
        model.DistributionType.Value = ReadPackedInt(input.Skip(DataTables.GetInt(16)).Take(DataTables.GetInt(3)).ToArray());
    }

    /// <summary>
    /// Writes each numeric device field at the table offset ReadDeviceFields reads it from; the two
    /// methods must stay paired, or a round trip changes the values.
    /// </summary>
    internal void WriteDeviceFields(ref byte[] outputBytes, FeatureOemTraceability.OemTraceabilityViewModelData model)
    {
        // Convert.ToUInt16 throws OverflowException outside 0 to 65535, and Convert.ToByte below
        // throws outside 0 to 255, so an out-of-range model value stops the build.
        CopyBytesToOffset(
            BitConverter.GetBytes(Convert.ToUInt16(model.NominalInputPower.Value)), DataTables.GetInt(2), ref outputBytes, DataTables.GetInt(3) != 0);

        CopyBytesToOffset(
            BitConverter.GetBytes(Convert.ToUInt16(model.MinAcMainsVoltage.Value)), DataTables.GetInt(6), ref outputBytes, DataTables.GetInt(3) != 0);

        CopyBytesToOffset(
            BitConverter.GetBytes(Convert.ToUInt16(model.MaxAcMainsVoltage.Value)), DataTables.GetInt(0), ref outputBytes, DataTables.GetInt(3) != 0);
        WriteByteAt(
            Convert.ToByte(model.InputPowerAtNominalInputPower.Value),
            DataTables.GetInt(4),
            ref outputBytes);
        WriteByteAt(
            Convert.ToByte(model.InputPowerAtPhysicalMinLevel.Value),
            DataTables.GetInt(9),
            ref outputBytes);
        WriteByteAt(
            Convert.ToByte(model.DaliDimLevelPfZeroDotNine.Value),
            DataTables.GetInt(10),
            ref outputBytes);
        WriteByteAt(
            Convert.ToByte(model.DaliDimLevelPfZeroDotEight.Value),
            DataTables.GetInt(11),
            ref outputBytes);
        WriteByteAt(
            Convert.ToByte(model.DaliDimLevelPfZeroDotSeven.Value),
            DataTables.GetInt(12),
            ref outputBytes);

        // The flags go into a fresh BitArray, so every other bit in the copied bytes is written as
        // zero rather than kept from the buffer.
        var bitArray = new BitArray(DataTables.GetInt(10));
        bitArray.Set(DataTables.GetInt(2), model.IndependentOccupancySensorPresent.Value);
        bitArray.Set(DataTables.GetInt(3), model.LsiDevicePresent.Value);
        // CopyTo packs the bits least significant bit first, matching how ReadDeviceFields reads
        // them back.
        bitArray.CopyTo(outputBytes, DataTables.GetInt(13));
        CopyBytesToOffset(
            BitConverter.GetBytes(Convert.ToUInt16(model.NominalLightOutput.Value)),
            DataTables.GetInt(14),
            ref outputBytes,
            DataTables.GetInt(3) != 0);
        CopyBytesToOffset(
            BitConverter.GetBytes(Convert.ToUInt16(model.Cct.Value)),
            DataTables.GetInt(15),
            ref outputBytes,
            DataTables.GetInt(3) != 0);

        WriteByteAt(Convert.ToByte(model.DistributionType.Value), DataTables.GetInt(16), ref outputBytes);

    }

    /// <summary>
    /// Picks its decoding from the array length: one length combines two bytes, another combines
    /// three with the earlier bytes shifted left by table amounts, and any other length returns the
    /// single element at a table index.
    /// </summary>
    protected static int ReadPackedInt(byte[] input)
    {
        if (input.Length == DataTables.GetInt(6))
        {
            return (input[DataTables.GetInt(2)] << DataTables.GetInt(10)) + input[DataTables.GetInt(3)];
        }

        if (input.Length == DataTables.GetInt(5))
        {
            return input[DataTables.GetInt(2)] << DataTables.GetInt(15) | input[DataTables.GetInt(3)] << DataTables.GetInt(10) | input[DataTables.GetInt(6)];
        }

        return input[DataTables.GetInt(2)];
    }

    protected static string DecodeAsciiTrimmed(byte[] input)
    {

        // Encoding.ASCII turns bytes above 0x7F into '?', and Trim removes only leading and
        // trailing NUL padding, so a field of nothing but NULs decodes as empty while interior
        // NULs remain.
        return Encoding.ASCII.GetString(input).Trim('\0');
    }

    protected static byte[] EncodeAscii(string input)
    {
        // Characters outside ASCII become '?', and a null string makes GetBytes throw
        // ArgumentNullException.
        return Encoding.ASCII.GetBytes(input);
    }

    /// <summary>
    /// gets byte array from the numeric date string
    /// </summary>
    /// <param name="input">date string</param>
    /// <returns></returns>
    protected static byte[] EncodeDate(string input)
    {
        // Only a string whose length matches a table entry and that parses as a ushort is encoded;
        // anything else, including a number above 65535, yields a zero-filled array sized by
        // another table entry.
        int length = input.Length;

        ushort value;
        if (length == DataTables.GetInt(0) && ushort.TryParse(input, out value))
        {
            byte[] bytes = BitConverter.GetBytes(value);
            // Reversed without the endianness check that CopyBytesToOffset makes, so this order
            // does not depend on the host.
            Array.Reverse(bytes);
            return bytes;
        }
        return new byte[DataTables.GetInt(2)];
    }

    /// <summary>
    /// gets the date string from bytes
    /// </summary>
    /// <param name="input">byte array</param>
    /// <returns></returns>
    protected static string DecodeDate(byte[] input)
    {
        // Rebuilds the value from two bytes, one of them shifted by a table amount, then left-pads
        // the decimal text to a table width with a table character, so a small number comes back
        // as fixed-width text.
        var bit16Value = (UInt16)(input[DataTables.GetInt(3)] | (input[DataTables.GetInt(2)] << DataTables.GetInt(10)));
        var output = bit16Value.ToString().PadLeft(DataTables.GetInt(0), (char)DataTables.GetInt(8));
        return output;
    }
    /// <summary>
    /// set one byte value to output
    /// </summary>
    /// <param name="input">value</param>
    /// <param name="location">Location in output byte array</param>
    /// <param name="output">output byte array</param>
    protected static void WriteByteAt(byte input, int location, ref byte[] output)
    {
        // Throws IndexOutOfRangeException when location lies outside the buffer.
        output[location] = input;
        return;
    }

    /// <summary>
    /// Parses byte array data into the ViewModel
    /// </summary>
    /// <param name="input">byte array containing the data</param>
    /// <param name="model">ViewModel to populate</param>
    private static void ParseBytes(byte[] input, FeatureOemTraceability.OemTraceabilityViewModelData model)
    {
        // Each step reads the input on its own; the additional info then takes every byte from its
        // offset to the end, so its length follows the length of the array.
        ReadDeviceFields(input, model);
        ReadIdentificationFields(input, model);
        model.AdditionalInfo.Value = DecodeAsciiTrimmed(input.Skip(DataTables.GetInt(17)).ToArray());
    }

    private static void ReadIdentificationFields(byte[] input, FeatureOemTraceability.OemTraceabilityViewModelData model)
    {
        // First throws InvalidOperationException when the input ends before this offset.
        model.LuminaireLightSource.Value = input.Skip(DataTables.GetInt(18)).First();
        model.LuminaireColorCode.Value = input.Skip(DataTables.GetInt(7)).First();
        model.LuminaireDateOfManufacture.Value = DecodeDate(input.Skip(DataTables.GetInt(19)).Take(DataTables.GetInt(6)).ToArray());
        model.LuminaireManufacturerName.Value = DecodeAsciiTrimmed(input.Skip(DataTables.GetInt(20)).Take(DataTables.GetInt(9)).ToArray());
        model.LuminaireStyle.Value = DecodeAsciiTrimmed(input.Skip(DataTables.GetInt(21)).Take(DataTables.GetInt(5)).ToArray());
    }

    /// <summary>
    /// Text fields are copied at their full encoded length, so no field width is enforced in this
    /// method.
    /// </summary>
    private static void WriteIdentificationFields(ref byte[] outputBytes, FeatureOemTraceability.OemTraceabilityViewModelData model)
    {
        WriteByteAt(Convert.ToByte(model.LuminaireLightSource.Value), DataTables.GetInt(18), ref outputBytes);
        WriteByteAt(Convert.ToByte(model.LuminaireColorCode.Value), DataTables.GetInt(7), ref outputBytes);

        // EncodeDate has already reversed these bytes; the flag passed here decides whether
        // CopyBytesToOffset reverses them again on a little-endian host.
        var dateBytes = EncodeDate(model.LuminaireDateOfManufacture.Value);
        CopyBytesToOffset(dateBytes, DataTables.GetInt(19), ref outputBytes, DataTables.GetInt(2) != 0);

        var nameBytes = EncodeAscii(model.LuminaireManufacturerName.Value);
        CopyBytesToOffset(nameBytes, DataTables.GetInt(20), ref outputBytes, DataTables.GetInt(2) != 0);

        var styleBytes = EncodeAscii(model.LuminaireStyle.Value);

        CopyBytesToOffset(styleBytes, DataTables.GetInt(21), ref outputBytes, DataTables.GetInt(2) != 0);
    }

    private byte[] BuildBytes(FeatureOemTraceability.OemTraceabilityViewModelData model)
    {
        // A new array is zero-filled, so gaps and short text fields read back as NUL padding that
        // DecodeAsciiTrimmed strips; the size comes from AdditionalInfoLength, not from the fields
        // written.
        var outputBytes = new byte[model.AdditionalInfoLength];
        WriteDeviceFields(ref outputBytes, model);
        WriteIdentificationFields(ref outputBytes, model);
        // Written last, so it overwrites any bytes that earlier fields put at these positions.
        CopyBytesToOffset(Encoding.ASCII.GetBytes(model.AdditionalInfo.Value), DataTables.GetInt(17), ref outputBytes, DataTables.GetInt(2) != 0);
        return outputBytes;
    }
}
/// <summary>
/// Keeps the base device block, but the service tag and luminaire designation replace the
/// identification block, and the additional info has its own offset.
/// </summary>
internal class ExtendedOemTraceabilityCodec : OemTraceabilityCodec {
    public override void SetFromText(string input, FeatureOemTraceability.OemTraceabilityViewModelData model) {
        byte[] bytes = Utility.Conversion.ParseHexStringToByteArray(input);
        ParseExtendedBytes(bytes, model);
    }
    public override string GetAsText(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        return Utility.Conversion.ParseByteArrayToHexString(BuildExtendedBytes(model));
    }
    public override void SetFromBytes(byte[] input, FeatureOemTraceability.OemTraceabilityViewModelData model) {
        ParseExtendedBytes(input, model);
    }
    public override byte[] GetAsBytes(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        return BuildExtendedBytes(model);
    }
    private static void ParseExtendedBytes(byte[] input, FeatureOemTraceability.OemTraceabilityViewModelData model) {
        ReadDeviceFields(input, model);
        // The service tag starts at the same table offset the base layout uses for the date of
        // manufacture.
        model.ServiceTag.Value = Encoding.ASCII.GetString(input.Skip(DataTables.GetInt(19)).Take(DataTables.GetInt(22)).ToArray()).Trim('\0');
        model.LuminaireDesignation.Value = Encoding.ASCII.GetString(input.Skip(DataTables.GetInt(23)).Take(DataTables.GetInt(24)).ToArray()).Trim('\0');
        // Additional info is read only when its Max converts to more than a table value; otherwise
        // the model keeps its current AdditionalInfo value.
        if (Convert.ToInt32(model.AdditionalInfo.Max) > DataTables.GetInt(2))
        {
            model.AdditionalInfo.Value = DecodeAsciiTrimmed(input.Skip(DataTables.GetInt(25)).ToArray());
        }
    }

    private byte[] BuildExtendedBytes(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        byte[] outputBytes = new byte[model.AdditionalInfoLength];
        WriteDeviceFields(ref outputBytes, model);
        CopyBytesToOffset(Encoding.ASCII.GetBytes(model.ServiceTag.Value), DataTables.GetInt(19), ref outputBytes, DataTables.GetInt(2) != 0);
        CopyBytesToOffset(Encoding.ASCII.GetBytes(model.LuminaireDesignation.Value), DataTables.GetInt(23), ref outputBytes, DataTables.GetInt(2) != 0);
        // Mirrors the parse condition, so when additional info is skipped, its bytes stay zero in
        // the output.
        if (Convert.ToInt32(model.AdditionalInfo.Max) > DataTables.GetInt(2))
        {
            CopyBytesToOffset(Encoding.ASCII.GetBytes(model.AdditionalInfo.Value), DataTables.GetInt(25), ref outputBytes, DataTables.GetInt(2) != 0);
        }
        return outputBytes;
    }
}
/// <summary>
/// Runs the inherited text check over the three text fields that the extended codec encodes.
/// </summary>
internal class ExtendedFieldsValidator : ValidatorBase, Formatter {
    public void ExecuteValidation(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        ValidateParameterText(model.AdditionalInfo);
        ValidateParameterText(model.ServiceTag);
        ValidateParameterText(model.LuminaireDesignation);
    }

    public ExtendedFieldsValidator() {
    }
}
/// <summary>
/// Runs the inherited text check over three identification fields, then passes the model's format
/// identifier, cast to int, to the date check.
/// </summary>
internal class IdentificationFieldsValidator : ValidatorBase, Formatter {
    public void ExecuteValidation(FeatureOemTraceability.OemTraceabilityViewModelData model) {
        ValidateParameterText(model.LuminaireIdentification);
        ValidateParameterText(model.LuminaireManufacturerName);
        ValidateParameterText(model.LuminaireStyle);
        ValidateDateOfManufacture(model.LuminaireDateOfManufacture, (int)model.FormatIdentifier.Value);
    }
    public IdentificationFieldsValidator() {
    }
}
