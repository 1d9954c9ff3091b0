using System;
using System.Collections.Concurrent;
using System.Linq;
using CommLayer;
using DevLayer;
using FeatureDiagnostics;
using FeatureGenerics;
using NetworkLayout;
using Tests.DevLayer;
using Utility.Constants;
using Xunit;

namespace Tests.FeatureDiagnostics
{
    [Collection("CommunicationManager")]
    public class FeatureDiagnosticsTests : DevLayerTest
    {
        private const string Map = "<?xml version=\"1.0\" encoding=\"utf-8\"?><MemoryDatabase><Settings><Endianness>Big Endian</Endianness></Settings>" +
            "<SectionList><DALIMemoryBankID>1</DALIMemoryBankID><MainEntry><Name>MB1</Name></MainEntry>" +
            "<EntryList><LongName>Flags</LongName><Offset>0</Offset><Size>1</Size><Count>1</Count><Access>Read</Access></EntryList>" +
            "<EntryList><LongName>Word</LongName><Offset>3</Offset><Size>2</Size><Count>1</Count><Access>Read</Access></EntryList>" +
            "<EntryList><LongName>Words</LongName><Offset>4</Offset><Size>2</Size><Count>2</Count><Access>Read</Access></EntryList>" +
            "</SectionList></MemoryDatabase>";

        /// <summary>
        /// One value of each kind: the word doubled, the flag byte's bits 5 and 1, the two words as
        /// a list.
        /// </summary>
        private const string Description = "<DiagData>" +
            "<Data><MemoryBank>MB1</MemoryBank><DisplayUnit>V</DisplayUnit><Operation>*</Operation><Factor>2</Factor>" +
            "<Data type=\"Single\"><Single><Name>Voltage</Name><DisplayValues>Word</DisplayValues></Single></Data></Data>" +
            "<Data><MemoryBank>MB1</MemoryBank><DisplayUnit /><Operation /><Factor />" +
            "<Data type=\"BitCollection\"><BitCollection><DisplayValues>Flags</DisplayValues>" +
            "<BitValues><Name>Bit5</Name><Bit>5</Bit></BitValues><BitValues><Name>Bit1</Name><Bit>1</Bit></BitValues></BitCollection></Data></Data>" +
            "<Data><MemoryBank>MB1</MemoryBank><DisplayUnit>h</DisplayUnit><Operation /><Factor />" +
            "<Data type=\"List\"><List><Name>Hours</Name><DisplayValues>Words</DisplayValues><ListValues>Low</ListValues><ListValues>High</ListValues></List></Data></Data>" +
            "</DiagData>";

        [Fact]
        public void TheLegacyReaderReadsTheValuesTheDeviceDescribesIntoTheViewModel()
        {
            var node = AddNode(3, CatalogueName);
            var device = (Device)LoadDevices().Single();
            device.MbContent = Map;
            device.DiagnosticsFileContent = Description;
            Layer.SetSelectedDevice(node);
            var viewModel = new DiagnosticsViewModel("DIAG", "Diagnostics");
            var handler = new DiagnosticsLegacyDataHandler(viewModel, Layer, Manager.GetCurrentCommunicationLayer) { TempModel = viewModel };
            var done = new BlockingCollection<ResultEventArgs>();
            handler.ReadDone += (s, e) => done.Add(e);

            handler.ReadConfiguration();

            Assert.Equal(Success.Yes, Next(done).Success);
            Assert.Equal(0x1314 * 2, viewModel.SingleDiagnosticsValues.Single().DriverValue);
            Assert.Equal(new[] { true, false }, viewModel.BitDiagnosticsValues.Select(v => v.DriverValue));
            Assert.Equal(new[] { 0x1415, 0x1617 }, viewModel.ListDiagnosticsValues.Single().ListItems.Select(i => i.DriverValue));
        }

        [Fact]
        public void TheLegacyReadEndsAsFailedWhileNoDeviceIsSelected()
        {
            Layer.ClearDevices();
            var viewModel = new DiagnosticsViewModel("DIAG", "Diagnostics");
            var handler = new DiagnosticsLegacyDataHandler(viewModel, Layer, Manager.GetCurrentCommunicationLayer) { TempModel = viewModel };
            var done = new BlockingCollection<ResultEventArgs>();
            handler.ReadDone += (s, e) => done.Add(e);

            handler.ReadConfiguration();

            Assert.Equal(Success.No, Next(done).Success);
        }

        /// <summary>
        /// Seven big-endian counters: lamp on time, tilt moves, tilt on time, pan moves, pan on time,
        /// zoom moves, zoom on time.
        /// </summary>
        [Fact]
        public void ThePlugInReadsTheMotorControllerCountersIntoTheViewModel()
        {
            Gear.MemoryBanks[50949] = new byte[4].Concat(Enumerable.Range(1, 7).SelectMany(i => new byte[] { 0, 0, 1, (byte)i })).ToArray();
            var plugin = new global::FeatureDiagnostics.FeatureDiagnostics();
            var viewModel = (DiagnosticsViewModel)plugin.GetViewModel(1, "DIAG", "Diagnostics");
            var handler = plugin.GetDataHandler(viewModel);
            var received = new BlockingCollection<string>();
            handler.FeatureDataReceived += (s, e) => received.Add(e.FeatureName);
            handler.Script = plugin.GetScript(Script.DiagnosticsMotorController, Manager);
            handler.ReadNode = AddNode(3, CatalogueName);
            handler.TempModel = viewModel;

            handler.ReadConfiguration();
            handler.HandleFeatureDataReceived(Next(received));

            Assert.Equal(new long?[] { 0x102, 0x104, 0x106 }, viewModel.SingleDiagnosticsValues.Select(v => v.DriverValue));
            Assert.Equal(new uint?[] { 0x101, 0x103, 0x105, 0x107 }, viewModel.TimeDiagnosticsValues.Select(v => v.DriverValue));
        }
    }
}
