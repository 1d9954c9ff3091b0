/*
 * Event data for a log entry: a message, its timestamp, a level and a log type. The three-argument
 * constructor sets the type to Log.
 */
using System;

namespace ActivitiesInterface
{
    public class LoggableEventArgs : EventArgs
    {
        public LoggableEventArgs(string message, DateTime timeStamp, Levels level, Type type)
        {
            Message = message;
            TimeStamp = timeStamp;
            Level = level;
            LogType = type;
        }

        public LoggableEventArgs(string message, DateTime timeStamp, Levels level) : this(message, timeStamp, level, Type.Log) { }

        public string Message { get; }
        public DateTime TimeStamp { get; }

        public Levels Level { get; }

        /// <summary>
        /// Information, Informational and Informative are aliases of Info, with value 1, so they
        /// compare equal to it.
        /// </summary>
        public enum Levels
        {
            Unknown = 0,	// For logging not specified
            Info = 1,		// For logging information
            Error = 2,		// For logging errors
            Information = Info,
            Informational = Info,
            Informative = Info,
            Debug = 3,
            Verbose = 4,
            Critical = 5,
            Main = 6,
            Minor = 7,
            Standard = 8,
            Extended = 9,
            Full = 10,
        }

        public Type LogType { get; }

        /// <summary>
        /// File is an alias of LogFile, with value 2. Activity's shorter InvokeLoggableEvent
        /// overloads use Log by default.
        /// </summary>
        public enum Type
        {
            Log = 0,
            LogAlways = 1,
            LogFile = 2,
            File = LogFile,
            Loggable = 3,
            Technical = 4,
            Protocol = 5,
            RfidInterface = 6,
            Operation = 7,
            DataCreated = 8,
        }
    }
}
