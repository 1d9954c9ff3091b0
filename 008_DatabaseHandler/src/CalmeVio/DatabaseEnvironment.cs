namespace DatabaseHandler.CalmeVio
{
    /// <summary>
    /// Chooses the local cache file: production has its own, development and test share one.
    /// </summary>
    public enum DatabaseEnvironment
    {
        PRODUCTION,
        DEV,
        TEST
    }
}
