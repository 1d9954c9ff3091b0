namespace NfcCommunication
{
    /// <summary>
    /// Outcome of a tag access. Names that mean the same share one value.
    /// </summary>
    internal enum ResultValue
    {
        Success,
        Failed,
        NoData,
        CommunicationError,
        DirtyBitError,
        ConnectionError,
        Successful = Success,
        SUCCESS = Success,
        Failure = Failed,
        Error = Failed,
        NotFound = NoData
    }

    internal class CommunicationResult
    {
        public CommunicationResult(ResultValue result, byte[] data)
        {
            Result = result;
            Data = data;
        }

        public ResultValue Result { get; }

        public byte[] Data { get; }
    }
}
