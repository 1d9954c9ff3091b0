using Utility;

/// <summary>
/// Script ids that the device's feature description names for the OEM traceability scripts.
/// </summary>
internal static class OemTraceabilityScriptIds
{
    public const string OemTraceabilityRetrieveLicenseContentScriptId = nameof(OemTraceabilityRetrieveLicenseContentScriptId);
    public const string OemTraceabilityApplyLicenseContentScriptId = nameof(OemTraceabilityApplyLicenseContentScriptId);
    public const string OpenPortScriptId = nameof(OpenPortScriptId);
    public const string GetSessionScriptId = nameof(GetSessionScriptId);
}

/// <summary>
/// The feature versions, in the order the data is converted through: label, traceability,
/// extended; then either the alternate layout or the device UID, both of which lead to the codec
/// version.
/// </summary>
internal enum OemTraceabilityVersion
{
    OemLabelVersion = 1,
    OemTraceabilityVersion = 2,
    ExtendedOemTraceabilityVersion = 3,
    AlternateOemTraceabilityVersion = 4,
    UseDeviceUID = 5,
    OemLabelCodecVersion = 6
}

/// <summary>
/// The format identifier is the two-byte content identifier that precedes the additional info.
/// </summary>
internal static class OemTraceabilityAddresses
{
    internal const byte FORMAT_IDENTIFIER_ADDR = 17;
}

internal static class OemTraceabilityLengths
{
    internal const byte FORMAT_IDENTIFIER_LENGTH = 2;
    /// <summary>
    /// The GTIN read back has its 13 digits, leading zeros included.
    /// </summary>
    internal const int GTIN_DIGITS_REQUIRED = 13;
    /// <summary>
    /// A value is taken from the start of the bytes read.
    /// </summary>
    internal const int RESPONSE_ADDRESS_OFFSET = 0;
}

internal static class Constants
{
    /// <summary>
    /// The bank the OEM fields lie in, the one the base script reads the additional info from.
    /// </summary>
    internal const ushort BANK_RFU = 256;

    internal enum FeatureVersion
    {
        Version_1 = 1,
        Version_2 = 2,
        Version_3 = 3,
        Version_4 = 4,
        Version_5 = 5
    }

    /// <summary>
    /// The content formats: plain text, the label fields (format 1), the extended fields (format
    /// 200) and the luminaire fields (format 3).
    /// </summary>
    internal enum FormatIdentifier
    {
        ASCII = 0,
        ADDITIONALINFO_LENGTH = 1,
        IS_DEVICE_USED = 3,
        DEVICE_USE_UID = OemTraceability.EXTENDED_FORMAT_IDENTIFIER
    }

    internal static class FeatureOemTraceability
    {
        /// <summary>
        /// Which validator checks a format; the general fields are checked first, under an
        /// identifier no format has.
        /// </summary>
        internal enum OemTraceabilityFormatType
        {
            GENERAL_FIELDS = -1,
            SMART_SURGICAL = FormatIdentifier.ADDITIONALINFO_LENGTH,
            TALVAVEL = FormatIdentifier.IS_DEVICE_USED,
            TELVANEX = FormatIdentifier.DEVICE_USE_UID
        }
    }
}
