namespace FeatureDiagnostics
{
    /// <summary>
    /// Lookup of the numbers the code reads by index. The table behind it is not part of the
    /// source, so each number is the index asked for.
    /// </summary>
    internal static class ValueTables
    {
        internal static int GetInt(int id)
        {
            return id;
        }

        internal static double GetDouble(int id)
        {
            return id;
        }
    }
}
