using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHandler;
using FileHandler.XML;
using NetworkLayout;
using Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public class ScheduleFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly ScheduleFileHandler _handler = new ScheduleFileHandler(new NonStaticFileAccessor());
        private readonly Dictionary<int, string> _commands = new Dictionary<int, string> { [5] = "RECALL MAX LEVEL" };

        public ScheduleFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A command, then a loop of three around a data container write.
        /// </summary>
        public static List<ScheduleItem> Items()
        {
            return new List<ScheduleItem>
            {
                new CmdItem { CmdId = 5, Data = "1,2", AddressType = AddressType.Unicast, Address = "3" },
                new BeginForItem { MaxCount = 3, TimeOut = 0 },
                new DcItem { ItemType = DcItem.DcItemType.Write, Dc = "MB1", Field = "Word", DataSize = 2, Data = "258", TimeOut = 0 },
                new EndForItem()
            };
        }

        private static Schedule Schedule()
        {
            var schedule = new Schedule();
            foreach (var item in Items())
                schedule.ScheduleItems.AddLast(item);
            return schedule;
        }

        [Theory]
        [InlineData("schedule.xml", ScheduleFileHandler.FileExtension.Xml, true)]
        [InlineData("schedule.mos", ScheduleFileHandler.FileExtension.Mos, false)]
        public void SavedScheduleLoadsBackEqual(string name, ScheduleFileHandler.FileExtension extension, bool plain)
        {
            var path = Path.Combine(_folder, name);
            var schedule = Schedule();

            _handler.SaveToFile(path, schedule, extension);
            var loaded = _handler.Load(path, true, _commands);

            Assert.Equal(plain, File.ReadAllText(path).Contains("<Schedule"));
            Assert.Equal(XMLHandler.SerializeObject(schedule), XMLHandler.SerializeObject(loaded));
            Assert.Equal("RECALL MAX LEVEL", ((CmdItem)loaded.ScheduleItems.First.Value).CmdName);
            Assert.True(loaded.ScheduleItems.OfType<DcItem>().Single().ShowMemoryBankDetails);
        }

        [Fact]
        public void AnOldListOfItemsLoadsAsAScheduleOfTheCurrentVersion()
        {
            var path = Path.Combine(_folder, "old.xml");
            XMLHandler.SaveObjectToXml(path, Items(), typeof(List<ScheduleItem>));

            var loaded = _handler.Load(path, false, _commands);

            Assert.Equal(4, loaded.FileVersion);
            Assert.Equal(Items().Select(i => i.GetType()), loaded.ScheduleItems.Select(i => i.GetType()));
            Assert.Equal(new byte[] { 1, 2 }, loaded.ScheduleItems.OfType<DcItem>().Single().DataArray);
        }

        [Fact]
        public void AFileWithoutExtensionIsRefused()
        {
            Assert.ThrowsAny<FormatException>(() => _handler.Load(Path.Combine(_folder, "schedule"), false, _commands));
        }
    }
}
