using System;
using System.Collections.Generic;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Logging
{
    /// <summary>
    /// Creates loggers on log4net.
    /// </summary>
    public static class LoggerFactory
    {
        private const string Pattern = "%date %-5level %logger - %message%newline%exception";
        private const int MaxBackups = 5;

        /// <summary>
        /// Creates the logger <paramref name="name"/> writing to each target, where a target's
        /// text is the path of its file. Creating a logger of the same name again closes the
        /// files of the previous one. With <paramref name="appendToFile"/> false an existing
        /// file is first moved to its first backup, so the file holds this run only.
        /// </summary>
        public static ILogging CreateLogger(string name, List<Tuple<LogType, string>> targets, bool appendToFile)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            var logger = (Logger)hierarchy.GetLogger(name);
            logger.RemoveAllAppenders();
            logger.Additivity = false;

            string location = null;
            foreach (var target in targets)
            {
                if (target.Item1 != LogType.RollingFile)
                {
                    continue;
                }

                var layout = new PatternLayout(Pattern);
                var appender = new RollingFileAppender
                {
                    Name = name + " " + target.Item2,
                    File = target.Item2,
                    AppendToFile = appendToFile,
                    RollingStyle = RollingFileAppender.RollingMode.Size,
                    MaxSizeRollBackups = MaxBackups,
                    StaticLogFileName = true,
                    Layout = layout
                };
                appender.ActivateOptions();
                logger.AddAppender(appender);
                location = location ?? appender.File;
            }

            hierarchy.Configured = true;
            return new Log4NetLogging(LogManager.GetLogger(name), location);
        }
    }
}
