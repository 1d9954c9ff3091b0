using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureWorkingHours;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureWorkingHours.FeatureWorkingHours;

namespace Tests.FeatureWorkingHours
{
    /// <summary>
    /// The model's upper limit is a hidden constant, which reads as its index 3.
    /// </summary>
    [Collection("CommunicationManager")]
    public class WorkingHoursTests : FeatureBusTest
    {
        private const ushort HoursBank = 0x00D0;
        private const ushort MinutesBank = 0x00D1;

        private readonly Plugin _plugin = new Plugin();

        public WorkingHoursTests()
        {
            // Hours at 3, four bytes most significant first; minutes at 3, three bytes least significant first.
            Gear.MemoryBanks[HoursBank] = new byte[] { 6, 0, 0, 0, 1, 2, 3 };
            Gear.MemoryBanks[MinutesBank] = new byte[] { 13, 0, 0, 0x67, 0x01, 0x01, 0, 0, 0, 0, 0, 0, 0, 0 };
        }

        private static WorkingHoursViewModelData Model(FeatureDataHandlerBase handler) => (WorkingHoursViewModelData)handler.Model;

        [Theory]
        [InlineData("DeviceFeatureRead.js", 0x010203)]
        [InlineData("DeviceFeatureReadWrite.js", 0x010167 / 60)]
        public void ReadsTheCounterInHoursOrWholeHoursOfMinutes(string script, int hours)
        {
            var handler = Handler(_plugin, script);

            var read = (WorkingHoursViewModelData)Read(handler);

            Assert.Equal(hours, read.WorkingHours.Value);
        }

        [Theory]
        [InlineData("DeviceFeatureRead.js", HoursBank, new byte[] { 0, 0, 0, 3 })]
        [InlineData("DeviceFeatureReadWrite.js", MinutesBank, new byte[] { 180, 0, 0 })]
        public void WritesTheCounterAndReadsItBackEqual(string script, ushort bank, byte[] stored)
        {
            var handler = Handler(_plugin, script);
            Model(handler).WorkingHours.Value = 3;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(stored, Gear.MemoryBanks[bank].Skip(3).Take(stored.Length));
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, false, true));
        }

        [Fact]
        public void WritesTheMinutesAsACommandEntry()
        {
            var handler = Handler(_plugin, "DeviceFeatureWrite.js");
            Model(handler).WorkingHours.Value = 3;

            Write(handler);

            // 180 minutes, shifted one byte forward, then the command and the checksum.
            Assert.Equal(new byte[] { 0, 0, 180, 0, 0x40, 0x0C }, Gear.MemoryBanks[MinutesBank].Skip(8));
        }

        [Theory]
        [InlineData("DeviceFeatureRead.js", 101)]
        [InlineData("DeviceFeatureRead.js", -1)]
        [InlineData("DeviceFeatureWrite.js", 1093)]
        public void RefusesToWriteACounterOutsideTheScriptsRange(string script, int hours)
        {
            var handler = Handler(_plugin, script);
            var model = Model(handler);
            model.UnsubscribeEvents();
            model.WorkingHours.Value = hours;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsTheCounterMarksOneAboveTheLimitAndRefusesDataWithoutIt()
        {
            var handler = Handler(_plugin, "DeviceFeatureRead.js");
            var file = (IFileDataHandler)handler;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model(handler).WorkingHours.Value = 2;

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData[FeatureSet.WorkingHours.Value].FeatureData.Rows[0][0] = 4;
            var tooHigh = file.SetFeatureData(saved, true, true);
            saved.ItemData.Clear();

            Assert.True(loaded.EqualsViewModelFromDevice(handler.Model, false, true));
            Assert.Equal((4, false), (((WorkingHoursViewModelData)tooHigh).WorkingHours.Value, tooHigh.IsValid));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
