using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActivitiesInterface;
using FileHandler;
using NetworkLayout;
using Scheduler;
using Scheduler.Activity;
using Traceability;
using Xunit;
using DcType = Scheduler.DcItem.DcItemType;

namespace Tests.Scheduler
{
    [Collection("CommunicationManager")]
    public class ScheduleActivityTests : SchedulerTest, IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Content _content = new Content();

        public ScheduleActivityTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public new void Dispose()
        {
            Directory.Delete(_folder, true);
            base.Dispose();
        }

        private string Save(string name, Schedule schedule)
        {
            var path = Path.Combine(_folder, name);
            var extension = name.EndsWith(".mos") ? ScheduleFileHandler.FileExtension.Mos : ScheduleFileHandler.FileExtension.Xml;
            new ScheduleFileHandler(new NonStaticFileAccessor()).SaveToFile(path, schedule, extension);
            return path;
        }

        [Fact]
        public void LoadsChecksAndExecutesTheSingleShotScheduleThenTheLoopSchedule()
        {
            _content.SingleShotSchedulerFileLocation = Save("single.mos", Schedule(Dc(DcType.Write, "B", "170")));
            _content.SchedulerFileLocation = Save("loop.xml", Schedule(new BeginForItem { MaxCount = 2 }, Dc(DcType.Copy, "B", toField: "C"), new EndForItem()));

            Assert.IsType<SuccessPurpose>(Run(new LoadScheduleFileActivity(_content, false)));
            Assert.Equal(new[] { ScheduleFileTypes.Single, ScheduleFileTypes.Scheduler }, _content.Schedules.Keys.ToArray());
            Assert.IsType<SuccessPurpose>(Run(new CheckSchedulerActivity(_content, false)));
            Assert.IsType<SuccessPurpose>(Run(new ExecuteScheduleActivity(_content, false)));

            Assert.Equal(new byte[] { 0xAA, 0xAA }, new[] { Gear.MemoryBanks[1][4], Gear.MemoryBanks[1][5] });
        }

        [Fact]
        public void ACommandItemAddedOverDaliIsSavedLoadedAndRunAndAQueryAnswerIsLogged()
        {
            const int recallMaxLevel = 0x05, queryActualLevel = 0xA0;
            Gear.ActualLevel = 10;
            Gear.MaxLevel = 200;
            var executor = new ScheduleExecutor(Manager, DevLayer, new NullTraceabilityController());
            Assert.Equal(new[] { "Command", "Query" }, executor.GetTypeList);
            var schedule = new Schedule(false, executor.CommandsDictionary());
            foreach (var id in new[] { recallMaxLevel, queryActualLevel })
            {
                schedule.Add(global::Scheduler.Schedule.ScheduleItemType.Command);
                var item = (CmdItem)schedule.ScheduleItems.Last.Value;
                item.CmdId = id;
                item.AddressType = AddressType.Unicast;
                item.Address = "3";
                item.TimeOut = 0;
            }
            _content.SchedulerFileLocation = Save("commands.xml", schedule);
            _content.ScheduleOutputEnabled = true;
            var run = new ExecuteScheduleActivity(_content, false);
            var logged = new List<string>();
            run.LoggableEvent += (s, e) => logged.Add(e.Message);

            Assert.IsType<SuccessPurpose>(Run(new LoadScheduleFileActivity(_content, false)));
            Assert.IsType<SuccessPurpose>(Run(run));

            Assert.Equal(200, Gear.ActualLevel);
            Assert.Equal(new[] { "CmdRecallMax", "CmdQueryActualLevel" }, _content.Schedules[ScheduleFileTypes.Scheduler].ScheduleItems.Cast<CmdItem>().Select(i => i.CmdName));
            var answer = Assert.Single(logged);
            Assert.Contains("CmdQueryActualLevel", answer);
            Assert.Contains("C8", answer);
        }

        [Theory]
        [InlineData(true, LoadScheduleFileActivityStep.LoadSingleState)]
        [InlineData(false, LoadScheduleFileActivityStep.LoadSchedulerState)]
        public void AFileThatIsNoScheduleFailsTheLoad(bool singleShot, LoadScheduleFileActivityStep step)
        {
            var path = Path.Combine(_folder, "other.xml");
            File.WriteAllText(path, "<Other />");
            if (singleShot) _content.SingleShotSchedulerFileLocation = path;
            else _content.SchedulerFileLocation = path;

            Assert.IsType<FailurePurpose>(Run(new LoadScheduleFileActivity(_content, false)));
            Assert.Equal(ExitCode.InvalidSchedulerFile, _content.LastExitCode);
            Assert.Equal(step, Enum.Parse(typeof(LoadScheduleFileActivityStep), _content.StepAndGuiMessage.Item1));
        }

        [Theory]
        [InlineData(ScheduleFileTypes.Scheduler, CheckScheduleFileActivityStep.InfiniteLoopsInLoopSchedule)]
        [InlineData(ScheduleFileTypes.Single, CheckScheduleFileActivityStep.InfiniteLoopsInSchedule)]
        public void ALoopWithoutCountFailsTheCheck(ScheduleFileTypes type, CheckScheduleFileActivityStep step)
        {
            _content.Schedules[type] = Schedule(new BeginForItem { MaxCount = 0 }, new EndForItem());

            Assert.IsType<FailurePurpose>(Run(new CheckSchedulerActivity(_content, false)));
            Assert.Equal(ExitCode.Error, _content.LastExitCode);
            Assert.Equal(step, Enum.Parse(typeof(CheckScheduleFileActivityStep), _content.StepAndGuiMessage.Item1));
        }

        [Fact]
        public void AScheduleThatCannotStartFailsTheExecutionAndReturns()
        {
            _content.Schedules[ScheduleFileTypes.Single] = Schedule(Dc(DcType.Write, "B", "170"));
            _content.Schedules[ScheduleFileTypes.Scheduler] = Schedule(Dc(DcType.Write, "C", "170"));
            Manager.StopServices();

            Assert.IsType<FailurePurpose>(Run(new ExecuteScheduleActivity(_content, false)));
            Assert.Equal(ExitCode.ScheduleExecutionFailed, _content.LastExitCode);
            Assert.Equal(new byte[] { 0x14, 0x15 }, new[] { Gear.MemoryBanks[1][4], Gear.MemoryBanks[1][5] });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithNoSchedulesLoadedTheExecutionSucceeds(bool empty)
        {
            _content.Schedules = empty ? new Dictionary<ScheduleFileTypes, Schedule>() : null;

            Assert.IsType<SuccessPurpose>(Run(new ExecuteScheduleActivity(_content, false)));
        }
    }
}
