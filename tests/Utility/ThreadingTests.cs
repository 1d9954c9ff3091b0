using System.Globalization;
using System.Threading;
using Utility;
using Utility.IO;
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

        /// <summary>
        /// A stick just plugged in, whose port lookup on the thread pool has not ended yet.
        /// </summary>
        private class StickBeforeItsPortLookup : ZigbeeUsbDeviceDetector
        {
            public StickBeforeItsPortLookup() : base(0x10C4, 0x8A2A)
            {
                ListOfConnectedUsbDevices.Add(new ZigbeeUsbDevice(0x10C4, 0x8A2A, "S1", "stick"));
            }
        }

        [Fact]
        public void APortIsNotInUseByAStickWhosePortLookupHasNotEnded()
        {
            Assert.False(new StickBeforeItsPortLookup().IsComportInUseByUsbDevices("COM3"));
        }
    }
}
