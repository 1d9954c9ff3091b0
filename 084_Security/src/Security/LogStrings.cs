namespace Security
{
    /// <summary>
    /// Names of the log texts that stand in the shared component strings.
    /// </summary>
    internal static class LogStrings
    {
        internal const string OwpRouterNoCms = "OwpRouterNoCms";
    }
}
