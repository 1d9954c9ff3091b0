/// <summary>
/// Splits a version string on a resource-defined separator character into integer parts: the
/// two-part overload checks for exactly two parts, reformats the string through a string resource,
/// and hands it to the three-part overload, which does the parsing.
/// </summary>
internal static class VersionParser
{
    internal static void ParseVersion(
        string versionString, out int major, out int minor)
    {
        // Outputs are zeroed first so each early return reports zeros.
        major = 0x00;
        minor = 0x00;

        char[] separators = new char[] { (char)ResourceReader.GetInt(49) };

        if (versionString.Split(separators).Length != 0x02)
        {
            return;
        }

        int micro;
        // The formatted string must split into three parts, or major and minor stay zero.
        ParseVersion(
            string.Format(StringResolver.GetString(8172), versionString),
            out major, out minor, out micro);
    }

    internal static void ParseVersion(
        string versionString, out int major, out int minor,
        out int micro)
    {
        major = 0x00;
        minor = 0x00;
        micro = 0x00;

        char[] separators = new char[] { (char)ResourceReader.GetInt(49) };
        string[] parts = versionString.Split(separators);

        if (parts.Length != 0x03)
        {
            return;
        }

        // Parsed values are buffered so one bad part leaves every output at zero.
        int[] values = new int[0x03];

        for (int index = 0; index < 0x03; index++)
        {
            int value;

            if (!int.TryParse(parts[index], out value))
            {
                return;
            }

            values[index] = value;
        }

        major = values[0];
        minor = values[1];
        micro = values[2];
    }
}
