/*
 * Maps an integer format identifier to a new Formatter that validates an OEM traceability view
 * model.
 */
using FeatureGenerics.ViewModel;
using Utility;

internal static class FormatterFactory
{
    internal static Formatter CreateFormatter(int formatIdentifier)
    {
        // Each call builds a fresh instance, and nothing is cached between calls.
        switch (formatIdentifier)
        {
            case (int) Constants.FeatureOemTraceability.OemTraceabilityFormatType.GENERAL_FIELDS:
                return new ContentFormatValidator();
            case (int) Constants.FeatureOemTraceability.OemTraceabilityFormatType.SMART_SURGICAL:
                return new IdentificationFieldsValidator();
            case (int) Constants.FeatureOemTraceability.OemTraceabilityFormatType.TALVAVEL:
                return new OemTraceabilityValidator();
            case (int) Constants.FeatureOemTraceability.OemTraceabilityFormatType.TELVANEX:
                return new ExtendedFieldsValidator();
            // Any value that matches none of the four format types falls through to
            // AdditionalInfoValidator, so a Formatter is always returned.
            default:
                return new AdditionalInfoValidator();
        }
    }
}
