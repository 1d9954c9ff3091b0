namespace Logging
{
    /// <summary>
    /// Kind of target a logger writes to.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// A text file that is moved aside to a numbered backup when it grows too large.
        /// </summary>
        RollingFile
    }
}
