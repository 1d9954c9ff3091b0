using System;
using System.Collections.Generic;

namespace Logging
{
    /// <summary>
    /// A named log that writes to the targets it was created with.
    /// </summary>
    public interface ILogging
    {
        void Error(string message);

        void Info(string message);

        /// <summary>
        /// Logs a fatal error with its exception, which may be null, and extra lines such as
        /// version and system information.
        /// </summary>
        void Fatal(string message, Exception exception, List<string> lines);

        /// <summary>
        /// Full path of the file being written, or null when no file target was given.
        /// </summary>
        string GetLogLocation();
    }
}
