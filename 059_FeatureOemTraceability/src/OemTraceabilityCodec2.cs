using FeatureGenerics.ViewModel;
using FeatureOemTraceability;
using System;
using System.Linq;
using System.Text;
using Utility;

/// <summary>
/// Codec for one mapping version: fixed byte offsets 0-100 hold the fixed fields, and additional
/// info starts at offset 101.
/// </summary>
internal class OemTraceabilityCodec2 : OemTraceabilityCodec
{
	public override void SetFromText(string input, OemTraceabilityViewModelData model)
	{
		byte[] bytesInput = Conversion.ParseHexStringToByteArray(input);
		DecodeFields(bytesInput, model);
	}

	public override string GetAsText(OemTraceabilityViewModelData model)
	{
		return Conversion.ParseByteArrayToHexString(BuildBytes(model));
	}

	/// <summary>
	/// Maps a block of data to properties for the UI.
	/// </summary>
	/// <param name="input">The data to map from.</param>
	/// <param name="model">The model to be updated.</param>
	public override void SetFromBytes(byte[] input, OemTraceabilityViewModelData model)
	{
		DecodeFields(input, model);
	}

	public override byte[] GetAsBytes(OemTraceabilityViewModelData model)
	{
		return BuildBytes(model);
	}

	/// <summary>
	/// Maps a block of data to properties for the UI.
	/// </summary>
	/// <param name="input">The data to map from.</param>
	/// <param name="model">The model to be updated.</param>
	internal static void DecodeFields(byte[] input, OemTraceabilityViewModelData model)
	{
		SetDayWeekPartOfDateOfManufacture(input, model);
		// Offsets and widths here must match EncodeFields, e.g. light output occupies bytes 10-12
		// in both directions.
		model.NominalInputPower.Value = ReadPackedInt(input.Skip(2).Take(2).ToArray());
		model.PowerMinDimLevel.Value = ReadPackedInt(input.Skip(4).Take(2).ToArray());
		model.MinAcMainsVoltage.Value = ReadPackedInt(input.Skip(6).Take(2).ToArray());
		model.MaxAcMainsVoltage.Value = ReadPackedInt(input.Skip(8).Take(2).ToArray());
		model.NominalLightOutput.Value = ReadPackedInt(input.Skip(10).Take(3).ToArray());
		model.Cri.Value = ReadPackedInt(input.Skip(13).Take(1).ToArray());
		model.Cct.Value = ReadPackedInt(input.Skip(14).Take(2).ToArray());
		model.DistributionType.Value = ReadPackedInt(input.Skip(16).Take(1).ToArray());
		model.LuminaireColor.Value = DecodeAsciiTrimmed(input.Skip(17).Take(24).ToArray());
		model.LuminaireIdentification.Value = DecodeAsciiTrimmed(input.Skip(41).Take(60).ToArray());
		// Additional info is read to the end of the block, and only when the model allows a
		// positive length.
		if (Convert.ToInt32(model.AdditionalInfo.Max) > 0) model.AdditionalInfo.Value = DecodeAsciiTrimmed(input.Skip(101).ToArray());
	}

	/// <summary>
	/// Maps properties in the UI to a new data block according to the current mapping version.
	/// </summary>
	/// <param name="outputBytes">An array of bytes where the mapped data is stored.</param>
	/// <param name="model">The model to map from.</param>
	internal void EncodeFields(ref byte[] outputBytes, OemTraceabilityViewModelData model)
	{
		ProcessDateOfManufacture(ref outputBytes, model);
		// The trailing true is passed for every numeric field and false for every text field, so
		// it selects the numeric byte handling; numeric fields are written as UInt16 values.
		CopyBytesToOffset(BitConverter.GetBytes(Convert.ToUInt16(model.NominalInputPower.Value)), 2, ref outputBytes, true);
		CopyBytesToOffset(BitConverter.GetBytes(Convert.ToUInt16(model.PowerMinDimLevel.Value)), 4, ref outputBytes, true);
		CopyBytesToOffset(BitConverter.GetBytes(Convert.ToUInt16(model.MinAcMainsVoltage.Value)), 6, ref outputBytes, true);
		CopyBytesToOffset(BitConverter.GetBytes(Convert.ToUInt16(model.MaxAcMainsVoltage.Value)), 8, ref outputBytes, true);
		// Only the three low bytes are kept, so light output values of 2^24 or more lose their
		// high byte.
		byte[] byte0 = BitConverter.GetBytes(Convert.ToUInt32(model.NominalLightOutput.Value)).Take(3).ToArray();
		CopyBytesToOffset(byte0, 10, ref outputBytes, true);
		// Convert.ToByte throws for values outside 0-255.
		WriteByteAt(Convert.ToByte(model.Cri.Value), 13, ref outputBytes);
		CopyBytesToOffset(BitConverter.GetBytes(Convert.ToUInt16(model.Cct.Value)), 14, ref outputBytes, true);
		WriteByteAt(Convert.ToByte(model.DistributionType.Value), 16, ref outputBytes);
		// Colour is converted with EncodeAscii, but identification is converted with
		// Encoding.ASCII directly.
		CopyBytesToOffset(EncodeAscii(model.LuminaireColor.Value), 17, ref outputBytes, false);
		CopyBytesToOffset(Encoding.ASCII.GetBytes(model.LuminaireIdentification.Value), 41, ref outputBytes, false);
	}

	/// <summary>
	/// Processes Date of Manufacture.
	/// </summary>
	/// <param name="outputBytes">An array of bytes where the mapped data is stored.</param>
	/// <param name="model">The model to map from.</param>
	private void ProcessDateOfManufacture(ref byte[] outputBytes, OemTraceabilityViewModelData model)
	{
		// Date of Manufacture
		byte byteToCopy1 = Convert.ToByte(model.LuminaireDateOfManufacture.Value.Substring(0, 2));
		// The date code must hold at least four digit characters; digits 0-1 go to byte 0 and
		// digits 2-3 go to byte 1. For example, "2314" gives bytes 23 and 14.
		byte byteToCopy2 = Convert.ToByte(model.LuminaireDateOfManufacture.Value.Substring(2, 2));
		WriteByteAt(byteToCopy1, 0, ref outputBytes);
		WriteByteAt(byteToCopy2, 1, ref outputBytes);
	}

	/// <summary>
	/// Sets the Date Code from its two parts.
	/// </summary>
	/// <param name="input">The data to be used.</param>
	/// <param name="model">The model to be updated.</param>
	private static void SetDayWeekPartOfDateOfManufacture(byte[] input, OemTraceabilityViewModelData model)
	{
		int dayWeekSum = ReadPackedInt(input.Skip(0).Take(1).ToArray());
		int weekNumber = ReadPackedInt(input.Skip(1).Take(1).ToArray());
		// Each byte is padded to two digits, so bytes 5 and 7 give "0507".
		model.LuminaireDateOfManufacture.Value = dayWeekSum.ToString().PadLeft(2, '0') + weekNumber.ToString().PadLeft(2, '0');
	}

	/// <summary>
	/// Maps the OEM data to a new data block.
	/// </summary>
	/// <param name="model">The model that hold the data.</param>
	private byte[] BuildBytes(OemTraceabilityViewModelData model)
	{
		// The block is sized from AdditionalInfoLength, and every fixed field is written into it
		// before the additional info.
		byte[] payload = new byte[model.AdditionalInfoLength];
		EncodeFields(ref payload, model);

		// A null or non-positive Max leaves additional info out, which matches DecodeFields.
		if (model.AdditionalInfo.Max != null)
		{
			if (Convert.ToInt32(model.AdditionalInfo.Max) > 0)
			{
				CopyBytesToOffset(Encoding.ASCII.GetBytes(model.AdditionalInfo.Value), 101, ref payload, false);
			}
		}

		return payload;
	}
}
