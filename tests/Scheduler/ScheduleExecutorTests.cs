using System.Collections.Concurrent;
using System.Linq;
using NetworkLayout;
using Scheduler;
using Traceability;
using Xunit;
using DcType = Scheduler.DcItem.DcItemType;

namespace Tests.Scheduler
{
    [Collection("CommunicationManager")]
    public class ScheduleExecutorTests : SchedulerTest
    {
        private const int DirectArcPower = -1;

        private readonly ScheduleExecutor _executor;
        private readonly BlockingCollection<ScheduleExecutorState> _states = new BlockingCollection<ScheduleExecutorState>();
        private readonly BlockingCollection<ScheduleItemExecutedEventArgs> _executed = new BlockingCollection<ScheduleItemExecutedEventArgs>();
        private readonly BlockingCollection<string> _errors = new BlockingCollection<string>();

        public ScheduleExecutorTests()
        {
            _executor = new ScheduleExecutor(Manager, DevLayer, new NullTraceabilityController());
            _executor.ScheduleStateChanged += (s, e) => _states.Add(_executor.State);
            _executor.ScheduleItemExecuted += (s, e) => _executed.Add(e);
            _executor.ScheduleErrorMessage += (s, e) => _errors.Add(e.Message);
        }

        /// <summary>
        /// Starts the schedule and waits until the run has ended.
        /// </summary>
        private void Run(Schedule schedule)
        {
            _executor.Schedule = schedule;
            _executor.Start(Root);
            Assert.Equal(ScheduleExecutorState.Running, Next(_states));
            Assert.Equal(ScheduleExecutorState.Stopped, Next(_states));
        }

        [Fact]
        public void RunsCommandsAndReadsWritesCopiesAndVerifiesDataContainers()
        {
            Run(Schedule(
                new CmdItem { CmdId = DirectArcPower, Data = "100", AddressType = AddressType.Unicast, Address = "3" },
                Dc(DcType.Read, "A"),
                Dc(DcType.Write, "B", "170"),
                Dc(DcType.Copy, "A", toField: "C"),
                Dc(DcType.Verify, "C", "19")));

            Assert.Equal(100, Gear.ActualLevel);
            Assert.Equal(new byte[] { 0x10, 0x11, 0x12, 0x13, 0xAA, 0x13 }, Gear.MemoryBanks[1]);
            var read = _executed.GetConsumingEnumerable().First(e => e.CmdType == "Read Data Container");
            Assert.Equal(new byte[] { 0x13 }, read.Data);
            Assert.Empty(_errors);
        }

        [Fact]
        public void ALoopRunsItsBodyAsOftenAsItCounts()
        {
            var begin = new BeginForItem { MaxCount = 3 };
            Run(Schedule(begin, Dc(DcType.Read, "A"), new EndForItem()));

            Assert.Equal(3, _executed.Count);
            Assert.Equal(0, begin.CurrCount);
        }

        [Theory]
        [InlineData("3", "1")]
        [InlineData("9", "0")]
        public void AVerifyThatFailsIsReportedAndStopsTheRun(string address, string expected)
        {
            var verify = Dc(DcType.Verify, "A", expected);
            verify.AddressType = AddressType.Unicast;
            verify.Address = address;

            Run(Schedule(verify, Dc(DcType.Write, "B", "170")));

            Assert.Single(_errors);
            Assert.Equal(0x14, Gear.MemoryBanks[1][4]);
        }

        [Fact]
        public void PausesResumesAndStops()
        {
            var begin = new BeginForItem { MaxCount = 100000 };
            var progress = new BlockingCollection<bool>();
            _executor.SelectedItemChanged += (s, e) => progress.Add(true);
            _executor.Schedule = Schedule(begin, Dc(DcType.Verify, "A", "19"), new EndForItem());

            _executor.Start(Root);
            Assert.Equal(ScheduleExecutorState.Running, Next(_states));
            Next(progress);
            _executor.Pause();
            Assert.Equal(ScheduleExecutorState.Paused, Next(_states));
            _executor.Resume();
            Assert.Equal(ScheduleExecutorState.Running, Next(_states));
            while (progress.TryTake(out _)) { }
            Next(progress);
            _executor.Stop();

            Assert.Equal(ScheduleExecutorState.Stopped, Next(_states));
            Assert.Equal(ScheduleExecutorState.Stopped, Next(_states));
            Assert.Equal(0, begin.CurrCount);
            Assert.Empty(_errors);
        }
    }
}
