using System;
using System.Collections.Generic;
using log4net;

namespace Logging
{
    /// <summary>
    /// ILogging over a log4net logger.
    /// </summary>
    internal class Log4NetLogging : ILogging
    {
        private readonly ILog _log;
        private readonly string _location;

        internal Log4NetLogging(ILog log, string location)
        {
            _log = log;
            _location = location;
        }

        public void Error(string message)
        {
            _log.Error(message);
        }

        public void Info(string message)
        {
            _log.Info(message);
        }

        public void Fatal(string message, Exception exception, List<string> lines)
        {
            _log.Fatal(message + Environment.NewLine + string.Join(Environment.NewLine, lines), exception);
        }

        public string GetLogLocation()
        {
            return _location;
        }
    }
}
