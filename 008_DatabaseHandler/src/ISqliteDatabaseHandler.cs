namespace DatabaseHandler
{
    /// <summary>
    /// The device catalogue handler, opened before any query is made.
    /// </summary>
    public interface ISqliteDatabaseHandler
    {
        void ValidateDatabaseConnection();
    }
}
