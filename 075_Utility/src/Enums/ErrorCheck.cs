namespace Utility.Enums
{
    /// <summary>
    /// Results reported in place of an operation's own result.
    /// </summary>
    public static class ErrorCheck
    {
        /// <summary>
        /// The result of a command the handler does not support: it did not succeed.
        /// </summary>
        public const bool CommandNotSupportedSpecific = false;
    }
}
