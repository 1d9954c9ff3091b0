using System.Globalization;
using System.Threading;
using Utility;
using Xunit;

namespace Tests.Utility
{
    public class ThreadingTests
    {
        [Fact]
        public void WaitPulseKeepsAnEarlyPulseForOneWait()
        {
            var pulse = new WaitPulse();
            pulse.Pulse();

            Assert.True(pulse.Wait(1000));
            Assert.False(pulse.Wait(50));
        }

        [Fact]
        public void ThreadedExecutionRunsOnANamedThreadWithTheCallersCulture()
        {
            var pulse = new WaitPulse();
            var before = Thread.CurrentThread.CurrentCulture;
            string name = null;
            CultureInfo culture = null;

            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            try
            {
                Threading.ThreadedExecution(() =>
                {
                    name = Thread.CurrentThread.Name;
                    culture = Thread.CurrentThread.CurrentCulture;
                    pulse.Pulse();
                }, "worker");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }

            Assert.True(pulse.Wait(5000));
            Assert.Equal("worker", name);
            Assert.Equal("nl-NL", culture.Name);
        }
    }
}
