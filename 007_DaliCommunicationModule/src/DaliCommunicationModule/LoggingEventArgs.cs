/*
 * Event data for one log entry: a message and its timestamp, both settable.
 */
using System;

namespace DaliCommunicationModule
{
    public class LoggingEventArgs : EventArgs
    {
        public string Message { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
