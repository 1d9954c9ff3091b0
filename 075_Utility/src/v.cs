namespace Utility
{
    /// <summary>
    /// Lookup of the feature keys the code reads by number. The table behind it is not part of
    /// the source, so each key is made from its number alone: "dq" followed by the number, which
    /// keeps every key distinct.
    /// </summary>
    internal static class v
    {
        internal static string dq(int id)
        {
            return "dq" + id;
        }
    }
}
