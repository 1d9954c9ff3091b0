namespace NfcCommunication.NfcInterop
{
    /// <summary>
    /// Result codes of the reader library.
    /// </summary>
    internal enum NfcResult
    {
        Ok = 0,
        Unknown = 1,
        CommunicationError = 2,
        ProtocolError = 3,
        SecurityError = 4,
        DataError = 5,
        FirmwareMismatch = 6,
        ConnectionError = 7,
        NoReaderFound = 8,
        Success = Ok,
        ConnectionFailed = ConnectionError
    }
}
