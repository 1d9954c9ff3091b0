using System;

namespace Scheduler
{
    /// <summary>
    /// Carries the message of an error found while parsing a schedule.
    /// </summary>
    public class ParseErrorEventArgs : EventArgs
    {
        public ParseErrorEventArgs(string message)
        {
            // Stored as given; the setter is private, so the message cannot change after creation.
            ErrorMessage = message;
        }

        /// <summary>
        /// The error message that describes the parsed error.
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}
