namespace DatabaseHandler
{
    /// <summary>
    /// Lookup of the resource names the Strings class reads by number. The table behind it is not
    /// part of the source, so each name is made from its number alone: the member's name followed
    /// by the number, which keeps every name distinct.
    /// </summary>
    internal static class StringResolver
    {
        internal static string LookupString(int id)
        {
            return "LookupString" + id;
        }
    }
}
