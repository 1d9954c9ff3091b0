using System;
using Utility;

/// <summary>
/// Format code resolver.
/// </summary>
static class ConverterFactory
{
    /// <summary>
    /// Gets the format code based on a format identifier.
    /// </summary>
    /// <param name="formatIdentifier">The format identifier.</param>
    /// <returns>Format code</returns>
    internal static OemFieldConverter CreateConverter(UInt16 formatIdentifier)
    {
        // Optical and RF base identifiers, as well as any unknown identifier, fall through to
        // AdditionalInfoCodec.
        switch (formatIdentifier)
        {
            case 0x0001:
                return new OemTraceabilityCodec();
            case 0x0003:
                return new OemTraceabilityCodec2();
            case OemTraceability.EXTENDED_FORMAT_IDENTIFIER:
                return new ExtendedOemTraceabilityCodec();
            case OemTraceability.OPTICAL_BASE_FORMAT_IDENTIFIER:
            case OemTraceability.RF_BASE_FORMAT_IDENTIFIER:
            default:
                return new AdditionalInfoCodec();
        }
    }
}
