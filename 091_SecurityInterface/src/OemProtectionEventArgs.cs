using System;

namespace SecurityInterface
{
    /// <summary>
    /// The outcome of a protection check and the message that tells of it (empty when there is none).
    /// </summary>
    public class OemProtectionEventArgs : EventArgs
    {
        public OemProtectionEventArgs(OemProtectionStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public OemProtectionStatus Status { get; private set; }

        public string Message { get; private set; }
    }
}
