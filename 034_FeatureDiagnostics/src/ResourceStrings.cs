namespace FeatureDiagnostics
{
    /// <summary>
    /// Lookup of the texts the code reads by number. The table behind it is not part of the
    /// source, so each text is the member's name followed by the number, which keeps every text
    /// distinct.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string GetString(int id)
        {
            return "GetString" + id;
        }

        internal static string ek(int id)
        {
            return "ek" + id;
        }
    }
}
