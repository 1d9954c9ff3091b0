using System;
using System.Collections.Generic;
using System.Linq;
using Scheduler;
using Xunit;
using ChangeAction = Scheduler.SchedulerChangedEventArgs.ChangeAction;
using ItemType = Scheduler.Schedule.ScheduleItemType;

namespace Tests.Scheduler
{
    public class ScheduleTests
    {
        private readonly Schedule _schedule = new Schedule(false, new Dictionary<int, string> { [0] = "OFF" });
        private readonly List<ChangeAction> _changes = new List<ChangeAction>();

        public ScheduleTests()
        {
            _schedule.ScheduleChanged += (s, e) => _changes.Add(e.Action);
        }

        private Type[] Items => _schedule.ScheduleItems.Select(i => i.GetType()).ToArray();

        [Fact]
        public void AddsInsertsMovesAndRemovesALoopWithItsEnd()
        {
            _schedule.Add(ItemType.Command);
            _schedule.Add(ItemType.ForLoop);
            _schedule.InsertAfter(ItemType.MemoryBank, 0);
            Assert.Equal(new[] { typeof(CmdItem), typeof(DcItem), typeof(BeginForItem), typeof(EndForItem) }, Items);
            Assert.Equal("OFF", ((CmdItem)_schedule.ScheduleItems.First.Value).CmdName);

            _schedule.MoveDownTheList(2);
            _schedule.MoveUpTheList(1);
            _schedule.MoveDownTheList(1);
            Assert.Equal(new[] { typeof(DcItem), typeof(BeginForItem), typeof(CmdItem), typeof(EndForItem) }, Items);

            _schedule.Remove(3);
            Assert.Equal(new[] { typeof(DcItem), typeof(CmdItem) }, Items);
            Assert.Equal(new[] { ChangeAction.ObjectIncluded, ChangeAction.ObjectIncluded, ChangeAction.ObjectIncluded,
                ChangeAction.ObjectMovedUp, ChangeAction.ObjectMovedDown, ChangeAction.ObjectRemoved }, _changes.ToArray());
        }

        [Fact]
        public void AnEditedItemIsReportedAndLosesItsResponse()
        {
            _schedule.Add(ItemType.Command);
            var item = (CmdItem)_schedule.ScheduleItems.First.Value;
            item.Response = "01";
            object changed = null;
            _schedule.ScheduleItemChanged += (s, e) => changed = s;

            item.Data = "5";

            Assert.Same(item, changed);
            Assert.Equal(string.Empty, item.Response);
            Assert.Equal(new byte[] { 5 }, item.DataArray);
        }

        [Theory]
        [InlineData(0, 4)]
        [InlineData(3, 3)]
        public void UpgradeStampsOldVersionsAsCurrent(int version, int upgraded)
        {
            _schedule.FileVersion = version;
            _schedule.Upgrade();
            Assert.Equal(upgraded, _schedule.FileVersion);
        }

        [Fact]
        public void UpgradeRefusesANewerVersion()
        {
            _schedule.FileVersion = 5;
            Assert.Throws<InvalidOperationException>(() => _schedule.Upgrade());
        }

        [Theory]
        [InlineData(2, "258", new byte[] { 1, 2 })]
        [InlineData(3, "1,FF", new byte[] { 1, 255, 0 })]
        [InlineData(8, "258", new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 })]
        public void DataContainerTextBecomesBytesOfItsSize(int size, string text, byte[] bytes)
        {
            var item = new DcItem { DataSize = size, Data = text };
            Assert.Equal(bytes, item.DataArray);
        }

        [Theory]
        [InlineData("1,2,3")]
        [InlineData("70000")]
        [InlineData("281474976710656")]
        [InlineData("1,XY")]
        [InlineData("abc")]
        public void DataContainerTextThatDoesNotFitIsReportedAndKeepsTheOldBytes(string text)
        {
            var item = new DcItem { DataSize = 2, Data = "258" };
            var errors = new List<string>();
            item.DataParseErrorOccurred += (s, e) => errors.Add(e.ErrorMessage);

            item.Data = text;

            Assert.Single(errors);
            Assert.Equal(new byte[] { 1, 2 }, item.DataArray);
        }
    }
}
