namespace DaliCommunicationModule
{
    /// <summary>
    /// Text related to the commands themselves.
    /// </summary>
    public class CommandStrings
    {
        /// <summary>
        /// Text that is sent when devices have been found.
        /// </summary>
        public const string ShortAddressSet = "Short address set ";
    }
}
