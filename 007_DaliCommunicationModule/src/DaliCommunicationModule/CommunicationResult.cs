namespace DaliCommunicationModule
{
    /// <summary>
    /// Outcome of one bus exchange; Collision and NoDataAvail only arise for queries, so a plain
    /// command reports Success, Fail or Unimplemented.
    /// </summary>
    public enum CommunicationResult
    {

        /// <summary>
        /// Command sends a noatification. Also the command does not support receiving
        /// an answer.
        /// </summary>
        Success,

        /// <summary>
        /// The name DaliDeviceReader gives a received answer.
        /// </summary>
        IlDataReceived = Success,

        /// <summary>
        /// Something does not work with the command.
        /// </summary>
        Fail,

        /// <summary>
        /// Only available for queries, when more than one answer is sent back.
        /// The backward frame reads a collision.
        /// </summary>
        Collision,

        /// <summary>
        /// Only available for queries, when no answer was sent back.
        /// </summary>
        NoDataAvail,

        /// <summary>
        /// LunaTone does not support RDI.
        /// </summary>
        Unimplemented
    }
}
