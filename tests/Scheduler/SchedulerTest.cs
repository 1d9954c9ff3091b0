using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using DevLayer;
using FileHandler.MemoryMap;
using NetworkLayout;
using Scheduler;
using Scheduler.Activity;
using Tests.DaliCommunicationModule;
using Xunit;

namespace Tests.Scheduler
{
    /// <summary>
    /// The device layer over the connected DALI stand-in of <see cref="DaliBusTest"/>, with a memory
    /// map that names three single bytes of bank 1 (A = 0x13, B = 0x14, C = 0x15).
    /// </summary>
    public abstract class SchedulerTest : DaliBusTest
    {
        private const string Map = "<?xml version=\"1.0\" encoding=\"utf-8\"?><MemoryDatabase><Settings><Endianness>Big Endian</Endianness></Settings>" +
            "<SectionList><DALIMemoryBankID>1</DALIMemoryBankID><MainEntry><Name>MB1</Name></MainEntry>" +
            "<EntryList><LongName>A</LongName><Offset>3</Offset><Size>1</Size><Count>1</Count><Access>Read/Writable</Access></EntryList>" +
            "<EntryList><LongName>B</LongName><Offset>4</Offset><Size>1</Size><Count>1</Count><Access>Read/Writable</Access></EntryList>" +
            "<EntryList><LongName>C</LongName><Offset>5</Offset><Size>1</Size><Count>1</Count><Access>Read/Writable</Access></EntryList>" +
            "</SectionList></MemoryDatabase>";

        protected readonly IDeviceLayer DevLayer = DeviceLayer.GetInstance;

        protected SchedulerTest()
        {
            Connect();
            DevLayer.MemBankLoader.LoadMbFileAsPreferred(Map, false, MbFileSource.Device);
        }

        protected NetworkNode Root => Manager.GetNetworkLayout(Manager.CurrentCommType).Root;

        /// <summary>
        /// The items without a wait, sent to the node the run starts on unless they name an address.
        /// </summary>
        protected static Schedule Schedule(params ScheduleItem[] items)
        {
            var schedule = new Schedule();
            foreach (var item in items)
            {
                item.TimeOut = 0;
                if (item.AddressType == AddressType.IPAndPort)
                    item.AddressType = AddressType.Default;
                schedule.ScheduleItems.AddLast(item);
            }
            return schedule;
        }

        protected static DcItem Dc(DcItem.DcItemType type, string field, string data = "0", string toField = "")
        {
            return new DcItem { ItemType = type, Dc = "MB1", Field = field, Data = data, ToDc = "MB1", ToField = toField };
        }

        /// <summary>
        /// Runs the step and gives how it finished, once the step has returned.
        /// </summary>
        protected static IMessagePurpose Run(ActivitiesInterface.Activity activity)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            var run = Task.Run(activity.Run);
            var purpose = Next(done);
            Assert.True(run.Wait(10000), "the step did not return");
            return purpose;
        }

        /// <summary>
        /// The content the workflow hands the three schedule steps.
        /// </summary>
        protected class Content : ILoadScheduleFileActivityContent, ICheckScheduleFileActivityContent, IExecuteScheduleActivityContent
        {
            public UserAction UserAction { get; set; }
            public event EventHandler StorageChangedEvent;
            public bool EarlierActivityFailed { get; set; }
            public string SchedulerFileLocation { get; set; }
            public string SingleShotSchedulerFileLocation { get; set; }
            public Tuple<string, string> StepAndGuiMessage { get; set; }
            public Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; } = new Dictionary<ScheduleFileTypes, Schedule>();
            public ICommunicationManager CommunicationManager { get; set; } = global::CommLayer.CommunicationManager.Instance;
            public IDeviceLayer DevLayer { get; } = DeviceLayer.GetInstance;
            public bool ScheduleOutputEnabled { get; set; }
            public ExitCode LastExitCode { get; set; }
            public string Step { get; private set; }

            public void SetCurrentStep(string step) => Step = step;
        }
    }
}
