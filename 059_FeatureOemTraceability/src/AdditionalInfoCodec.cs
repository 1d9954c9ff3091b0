/*
 * Converts the additional-info field between the model and either ASCII text or bytes for format
 * 0. Both inbound paths go through ApplyAdditionalInfo, which also resets FormatIdentifier to 0.
 * The byte output pads the text with NUL characters up to the model's field length.
 */
using FeatureOemTraceability;
using System;
using System.Text;

class AdditionalInfoCodec : OemFieldConverter
{
    private const UInt16 CURRENT_FORMAT = 0;

    public override void SetFromText(String input, OemTraceabilityViewModelData model)
    {
        Byte[] inputByteArray = Encoding.ASCII.GetBytes(input);
        ApplyAdditionalInfo(inputByteArray, model);
    }

    public override String GetAsText(OemTraceabilityViewModelData model)
    {
        return model.AdditionalInfo.Value;
    }

    public override void SetFromBytes(Byte[] input, OemTraceabilityViewModelData model)
    {
        ApplyAdditionalInfo(input, model);
    }

    public override Byte[] GetAsBytes(OemTraceabilityViewModelData model)
    {
        // PadRight only pads and never truncates, so a value longer than AdditionalInfoLength
        // comes back at full length. For example, "AB" with length 4 gives bytes 41 42 00 00.
        return Encoding.ASCII.GetBytes(model.AdditionalInfo.Value.PadRight(model.AdditionalInfoLength, Convert.ToChar(0x00)));
    }

    private static void ApplyAdditionalInfo(Byte[] input, OemTraceabilityViewModelData model)
    {
        model.FormatIdentifier.Value = CURRENT_FORMAT;
        // Trim removes NULs at both ends only, so the padding added by GetAsBytes is stripped
        // again while inner NULs stay.
        model.AdditionalInfo.Value = Encoding.ASCII.GetString(input).Trim('\0');
    }
}
