using System;
using System.Collections.Generic;
using System.IO;
using Logging;
using Xunit;

namespace Tests.Logging
{
    public class LoggerFactoryTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "LoggingTest" + Guid.NewGuid().ToString("N"));
        private readonly string _file;

        public LoggerFactoryTests()
        {
            Directory.CreateDirectory(_folder);
            _file = Path.Combine(_folder, "MultiOneExpress-rolling-log.txt");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // Created as the program's start creates its log.
        private ILogging Create()
        {
            return LoggerFactory.CreateLogger("MultiOne Express log",
                new List<Tuple<LogType, string>> { new Tuple<LogType, string>(LogType.RollingFile, _file) }, false);
        }

        private static string Read(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void MessagesAreWrittenToTheFileAtTheLogLocation()
        {
            var log = Create();
            log.Info("device read");
            log.Error("device lost");

            Assert.Equal(Path.GetFullPath(_file), log.GetLogLocation());
            var text = Read(log.GetLogLocation());
            Assert.Contains("INFO  MultiOne Express log - device read", text);
            Assert.Contains("ERROR MultiOne Express log - device lost", text);
        }

        [Fact]
        public void FatalWritesTheMessageTheLinesAndTheException()
        {
            var log = Create();
            log.Fatal("crashed", new InvalidOperationException("bad state"), new List<string> { "Version 1.2", "Windows" });

            var text = Read(log.GetLogLocation());
            Assert.Contains("FATAL MultiOne Express log - crashed" + Environment.NewLine + "Version 1.2" + Environment.NewLine + "Windows", text);
            Assert.Contains("System.InvalidOperationException: bad state", text);
        }

        [Fact]
        public void ANewStartRollsThePreviousRunToTheFirstBackup()
        {
            Create().Info("first run");
            var log = Create();
            log.Info("second run");

            Assert.DoesNotContain("first run", Read(log.GetLogLocation()));
            Assert.Contains("second run", Read(log.GetLogLocation()));
            Assert.Contains("first run", Read(_file + ".1"));
        }
    }
}
